/*
 * Localises the toolbar tooltips and the context-menu headers by binding each one to an entry of
 * LanguageService.LangProvider, chosen by an XPath key. It also starts a copy drag of a text
 * block's data context when the pointer leaves that block with the left button held. The texts are
 * bindings rather than copied strings, so they follow whatever the provider supplies.
 */
using Quaneno.Gui.Wpf.Core;
using System;
using System.Windows;
using System.Windows.Input;
using LanguageService = Quaneno.Gui.Wpf.Dialog.PWMIO.View.Language.LanguageService;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.View.IxbeZo.Signal.Single
{
    /// <summary>
    /// SingleSignalControl.xaml 的互動邏輯
    /// </summary>
    public partial class SingleSignalControl : System.Windows.Controls.UserControl
    {
        public SingleSignalControl()
        {
            this.InitializeComponent();
            // The culture is assigned before any binding to LangProvider is attached below.
            LanguageService.Culture = System.Threading.Thread.CurrentThread.CurrentCulture;

            #region "Toolbar"
            // Each toolbar button's ToolTip is bound rather than assigned, and XPath names the
            // entry to read. The Remove, Undo and Redo keys are shared with the menu items below.
            this.BtnAdd.SetBinding(FrameworkElement.ToolTipProperty, new System.Windows.Data.Binding()
            {
                Source = LanguageService.LangProvider,
                XPath = "Add"
            });
            this.BtnDelete.SetBinding(FrameworkElement.ToolTipProperty, new System.Windows.Data.Binding()
            {
                Source = LanguageService.LangProvider,
                XPath = "Remove"
            });
            this.BtnUndo.SetBinding(FrameworkElement.ToolTipProperty, new System.Windows.Data.Binding()
            {
                Source = LanguageService.LangProvider,
                XPath = "Undo"
            });
            this.BtnRedo.SetBinding(FrameworkElement.ToolTipProperty, new System.Windows.Data.Binding()
            {
                Source = LanguageService.LangProvider,
                XPath = "Redo"
            });
            this.BtnCut.SetBinding(FrameworkElement.ToolTipProperty, new System.Windows.Data.Binding()
            {
                Source = LanguageService.LangProvider,
                XPath = "Cut"
            });
            this.BtnCopy.SetBinding(FrameworkElement.ToolTipProperty, new System.Windows.Data.Binding()
            {
                Source = LanguageService.LangProvider,
                XPath = "Copy"
            });
            this.BtnPaste.SetBinding(FrameworkElement.ToolTipProperty, new System.Windows.Data.Binding()
            {
                Source = LanguageService.LangProvider,
                XPath = "Paste"
            });
            #endregion

            #region "Content Menu"
            // The cut, copy and paste headers use their own keys (CutMI, CopyMI, PasteMI),
            // separate from the tooltip keys, while Remove, Undo and Redo reuse the toolbar keys.
            this.MICut.SetBinding(System.Windows.Controls.MenuItem.HeaderProperty, new System.Windows.Data.Binding()
            {
                Source = LanguageService.LangProvider,
                XPath = "CutMI"
            });
            this.MICopy.SetBinding(System.Windows.Controls.MenuItem.HeaderProperty, new System.Windows.Data.Binding()
            {
                Source = LanguageService.LangProvider,
                XPath = "CopyMI"
            });
            this.MIPaste.SetBinding(System.Windows.Controls.MenuItem.HeaderProperty, new System.Windows.Data.Binding()
            {
                Source = LanguageService.LangProvider,
                XPath = "PasteMI"
            });
            this.MISelectAll.SetBinding(System.Windows.Controls.MenuItem.HeaderProperty, new System.Windows.Data.Binding()
            {
                Source = LanguageService.LangProvider,
                XPath = "SelectAll"
            });
            this.MIRemove.SetBinding(System.Windows.Controls.MenuItem.HeaderProperty, new System.Windows.Data.Binding()
            {
                Source = LanguageService.LangProvider,
                XPath = "Remove"
            });
            this.MIClearContent.SetBinding(System.Windows.Controls.MenuItem.HeaderProperty, new System.Windows.Data.Binding()
            {
                Source = LanguageService.LangProvider,
                XPath = "ClearContent"
            });
            this.MIUndo.SetBinding(System.Windows.Controls.MenuItem.HeaderProperty, new System.Windows.Data.Binding()
            {
                Source = LanguageService.LangProvider,
                XPath = "Undo"
            });
            this.MIRedo.SetBinding(System.Windows.Controls.MenuItem.HeaderProperty, new System.Windows.Data.Binding()
            {
                Source = LanguageService.LangProvider,
                XPath = "Redo"
            });
            #endregion
        }

        /// <summary>
        /// The drag starts on leave rather than on press, so a click that stays inside the text
        /// block never starts a drag.
        /// </summary>
        private void TextBlock_MouseLeave(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Source is the element that raised the event; only text blocks start a drag, and
                // each carries its DataContext as the dragged data.
                if(e.Source is System.Windows.Controls.TextBlock tb)
                {
                    // DoDragDrop blocks until the drop ends, and Copy is the only effect offered,
                    // so a target cannot move the item.
                    DragDrop.DoDragDrop(tb, tb.DataContext, DragDropEffects.Copy);
                }
            }
        }
    }
}
