/*
 * Builds a control whose button tooltips and menu item headers are localized by binding them, by
 * XPath key, to the shared XML language provider. The culture is set from the current thread
 * first, so the language helper has been given that culture before any of these bindings read from
 * the provider.
 */
using Quaneno.Gui.Wpf.Dialog.PWMIO.View.Language;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Data;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.View.IxbeZo.Signal.Multi
{
    /// <summary>
    /// MultiSignalControl.xaml 的互動邏輯
    /// </summary>
    public partial class MultiSignalControl : UserControl
    {
        public MultiSignalControl()
        {
            InitializeComponent();
            // This runs in every instance's constructor, but the Culture setter does nothing
            // further when the stored culture already equals the thread's culture.
            LanguageService.Culture = Thread.CurrentThread.CurrentCulture;

            // Each binding takes its text from the node that its XPath names in the provider's
            // XML, so renaming a key here must match a node there, or the tooltip stays empty.
            this.BtnRemoveAll.SetBinding(ToolTipProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "RemoveAll" });
            this.BtnDelete.SetBinding(ToolTipProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "Delete" });
            this.BtnAdd.SetBinding(ToolTipProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "Add" });
            this.BtnDeletePin.SetBinding(ToolTipProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "DeletePin" });
            this.BtnAddPin.SetBinding(ToolTipProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "AddPin" });
            this.BtnUndo.SetBinding(ToolTipProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "Undo" });
            this.BtnRedo.SetBinding(ToolTipProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "Redo" });
            this.BtnCut.SetBinding(ToolTipProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "Cut" });
            this.BtnCopy.SetBinding(ToolTipProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "Copy" });
            this.BtnPaste.SetBinding(ToolTipProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "Paste" });

            // Cut, copy and paste menu items use their own MI keys, while Undo and Redo reuse the
            // same keys as their buttons, so the menu header and the button tooltip share one
            // text.
            this.MICut.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "CutMI" });
            this.MICopy.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "CopyMI" });
            this.MIPaste.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "PasteMI" });
            this.MISelectAll.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "SelectAll" });
            this.MIRemove.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "Remove" });
            this.MIClearContent.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "ClearContent" });
            this.MIUndo.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "Undo" });
            this.MIRedo.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "Redo" });
        }
    }
}
