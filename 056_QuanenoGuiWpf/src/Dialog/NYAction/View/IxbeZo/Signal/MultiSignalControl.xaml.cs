/*
 * Localizes the multi-signal editor once its markup is loaded. First the shared language service's
 * culture is set from the current thread. Then each toolbar button's tooltip and each context menu
 * item's header is bound to a named node of the shared language provider. The shown text therefore
 * comes from these bindings, not from fixed strings.
 */
using Quaneno.Gui.Wpf.Core;
using Quaneno.Gui.Wpf.Dialog.PWMIO.View.Language;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Quaneno.Gui.Wpf.Dialog.NYAction.View.IxbeZo.Signal
{
    /// <summary>
    /// MultiSignalControl.xaml 的互動邏輯
    /// </summary>
    public partial class MultiSignalControl
    {
        public MultiSignalControl()
        {
            // Must come first, because the named buttons and menu items used below are created
            // here.
            InitializeComponent();
            LanguageService.Culture = Thread.CurrentThread.CurrentCulture;
            // Buttons bind their ToolTip, while menu items bind the Header property they inherit
            // from HeaderedItemsControl.
            BtnRemoveAll.SetBinding(ToolTipProperty, new Binding { Source = LanguageService.LangProvider, XPath = "RemoveAll" });
            BtnDelete.SetBinding(ToolTipProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Delete" });
            BtnAdd.SetBinding(ToolTipProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Add" });
            // Pin buttons and the remove-all button exist only in this editor, each with its own
            // key.
            BtnDeletePin.SetBinding(ToolTipProperty, new Binding { Source = LanguageService.LangProvider, XPath = "DeletePin" });
            BtnAddPin.SetBinding(ToolTipProperty, new Binding { Source = LanguageService.LangProvider, XPath = "AddPin" });
            BtnUndo.SetBinding(ToolTipProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Undo" });
            BtnRedo.SetBinding(ToolTipProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Redo" });
            BtnCut.SetBinding(ToolTipProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Cut" });
            BtnCopy.SetBinding(ToolTipProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Copy" });
            BtnPaste.SetBinding(ToolTipProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Paste" });
            // Menu items use their own keys such as "CutMI", so a header can read differently from
            // the matching button tooltip.
            MICut.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding { Source = LanguageService.LangProvider, XPath = "CutMI" });
            MICopy.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding { Source = LanguageService.LangProvider, XPath = "CopyMI" });
            MIPaste.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding { Source = LanguageService.LangProvider, XPath = "PasteMI" });
            MISelectAll.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding { Source = LanguageService.LangProvider, XPath = "SelectAll" });
            // The Remove menu item reads "Remove" while the delete button above reads "Delete", so
            // the two texts come from separate keys.
            MIRemove.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Remove" });
            MIClearContent.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding { Source = LanguageService.LangProvider, XPath = "ClearContent" });
            // Undo and Redo menu headers reuse the button keys, so they always show the same text
            // as the tooltips.
            MIUndo.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Undo" });
            MIRedo.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Redo" });
        }
    }
}
