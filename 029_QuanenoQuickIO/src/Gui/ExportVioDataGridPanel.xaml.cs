/*
 * Code-behind for a data-grid panel with a bindable select-all flag and command. A text box that
 * loses focus while it has an error cancels the edit of its cell.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Gui
{
    public partial class ExportVioDataGridPanel : AbstractDataGrid
    {
        #region SelectAllItem
        public static DependencyProperty SelectAllItemProperty = DependencyProperty.Register("SelectAllItem", typeof(bool), typeof(ExportVioDataGridPanel), new PropertyMetadata(false));
        public bool SelectAllItem
        {
            get { return (bool)GetValue(SelectAllItemProperty); }
            set { SetValue(SelectAllItemProperty, value); }
        }

        public static DependencyProperty SelectAllItemCommandProperty = DependencyProperty.Register("SelectAllItemCommand", typeof(ICommand), typeof(ExportVioDataGridPanel), new PropertyMetadata(null));
        public ICommand SelectAllItemCommand
        {
            get { return (ICommand)GetValue(SelectAllItemCommandProperty); }
            set { SetValue(SelectAllItemCommandProperty, value); }
        }
        #endregion SelectAllItem

        public ExportVioDataGridPanel() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When the sender already has a recorded error, the inherited CancelEdit with the Cell
        /// unit discards the pending value. The cell then returns to the value it had before the
        /// edit.
        /// </summary>
        private void ValidationTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (Validation.GetHasError(sender as DependencyObject))
            {
                CancelEdit(DataGridEditingUnit.Cell);
            }
        }
    }
}
