/*
 * Localizes the single-signal editor: with the culture taken from the current thread, toolbar
 * tooltips and context menu headers are bound to nodes of the shared language provider. It has no
 * remove-all or pin buttons.
 */
using Quaneno.Gui.Wpf.Core;
using Quaneno.Gui.Wpf.Dialog.PWMIO.View.Language;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Threading;

namespace Quaneno.Gui.Wpf.Dialog.NYAction.View.IxbeZo.Signal
{
    /// <summary>
    /// SingleSignalControl.xaml 的互動邏輯
    /// </summary>
    public partial class SingleSignalControl
    {
        public SingleSignalControl()
        {
            // Runs first so the named controls exist before any binding is attached.
            InitializeComponent();
            LanguageService.Culture = Thread.CurrentThread.CurrentCulture;
            BtnAdd.SetBinding(ToolTipProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Add" });
            // The delete button here reads the "Remove" key, so its tooltip matches the Remove
            // menu item instead of using a "Delete" key.
            BtnDelete.SetBinding(ToolTipProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Remove" });
            BtnUndo.SetBinding(ToolTipProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Undo" });
            BtnRedo.SetBinding(ToolTipProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Redo" });                      
            BtnCut.SetBinding(ToolTipProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Cut" });
            BtnCopy.SetBinding(ToolTipProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Copy" });
            BtnPaste.SetBinding(ToolTipProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Paste" });
            // Menu headers use "MI" keys for cut, copy and paste but share the Undo and Redo keys
            // with the buttons.
            MICut.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding { Source = LanguageService.LangProvider, XPath = "CutMI" });
            MICopy.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding { Source = LanguageService.LangProvider, XPath = "CopyMI" });
            MIPaste.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding { Source = LanguageService.LangProvider, XPath = "PasteMI" });
            MISelectAll.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding { Source = LanguageService.LangProvider, XPath = "SelectAll" });
            MIRemove.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Remove" });
            MIClearContent.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding { Source = LanguageService.LangProvider, XPath = "ClearContent" });
            MIUndo.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Undo" });
            MIRedo.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding { Source = LanguageService.LangProvider, XPath = "Redo" });
        }
    }
}
