/*
 * User control that shows the list of file entries in a data grid, with an add and remove toolbar
 * whose tooltips are bound to localized text. When its DataContext becomes a FileViewModel, it
 * subscribes to that model's ScrollToView event so the grid scrolls to the item the model names.
 * Editable cells enter edit mode when the mouse hovers over them and leave it when the mouse moves
 * away.
 */
using Quaneno.Gui.Wpf.Dialog.PWMIO.View.Language;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Quaneno.Gui.Wpf.Dialog.LEDStrip
{
    /// <summary>
    /// CSVFileControl.xaml の相互作用ロジック
    /// </summary>
    public partial class CSVFileControl : UserControl
    {
        public CSVFileControl()
        {
            InitializeComponent();

            LanguageService.Culture = Thread.CurrentThread.CurrentCulture;
            BtnAddFile.SetBinding(ToolTipProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "AddFile" });
            BtnRemoveFile.SetBinding(ToolTipProperty, new Binding() { Source = LanguageService.LangProvider, XPath = "RemoveFile" });

            this.DataContextChanged += delegate
            {
                if (DataContext is FileViewModel model)
                {
                    model.ScrollToView += delegate (CSVFileModel item)
                    {
                        dataGrid.ScrollIntoView(item);
                    };
                }
            };
        }

        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Editing is cancelled for read-only columns, so the hover-driven edit mode below
            // never opens an editor on them.
            e.Cancel = e.Column.IsReadOnly;
        }

        private void DataGridCell_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is DataGridCell cell)
            {
                // Both the cell and its column are checked because either one can be read-only,
                // and hovering over either kind must not start editing.
                if (cell.IsReadOnly || cell.Column.IsReadOnly) return;
                if (!cell.IsEditing)
                    cell.IsEditing = true;
            }
        }

        private void DataGridCell_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is DataGridCell cell)
            {
                // Editing ends as soon as the pointer leaves the cell, so at most the hovered cell
                // is in edit mode at any time.
                if (cell.IsEditing)
                    cell.IsEditing = false;
            }
        }

        public bool ToolBarVisible
        {
            get { return Toolbar.Visibility == Visibility.Visible; }
            set { Toolbar.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }
    }
}
