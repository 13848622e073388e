/*
 * Code-behind for a numeric table grid that hands itself to its TableGridViewModel as View once
 * loaded. It shades alternate rows and blocks edits in the first column. Its text boxes accept
 * only digits, dots and minus signs, and blank input becomes "0" when focus leaves or Enter is
 * pressed.
 */
using Quaneno.QCode.Wpf.ViewModel.Table;

using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Quaneno.QCode.Wpf.View.Table
{
    /// <summary>
    /// Interaction logic for TableGridControl.xaml
    /// </summary>
    public partial class TableGridControl : UserControl
    {
        public TableGridControl()
        {
            InitializeComponent();
            Loaded += (sender, e) =>
            {
                if (this.DataContext is TableGridViewModel vm)
                {
                    vm.View = this;
                }
            };
            this.grid.LoadingRow += new EventHandler<DataGridRowEventArgs>(Grid_LoadingRow);
        }

        private void Grid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row 0 is PaleTurquoise, row 1 White, row 2 PaleTurquoise, and so on.
            e.Row.Background = e.Row.GetIndex() % 2 == 0 ? Brushes.PaleTurquoise : Brushes.White;
        }

        /// <summary>
        /// Blank or whitespace text is replaced with "0" so the bound value never receives an empty
        /// string.
        /// </summary>
        static void IsNullOrWhiteSpace(TextBox obj)
        {
            if (string.IsNullOrWhiteSpace(obj.Text))
            {
                obj.Text = "0";
            }
        }

        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Column 0 is read-only, and rows with a negative index are never edited.
            if (e.Column.DisplayIndex == 0 || e.Row.GetIndex() < 0)
            {
                e.Cancel = true;
            }
        }

        private void DataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // Commits the current edit before returning focus to the grid.
            this.grid.CommitEdit();
            this.grid.Focus();
        }

        private static readonly Regex _regex = new Regex("[^0-9.-]+"); //regex that matches disallowed text
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Any typed character outside digits, '.' and '-' marks the input handled, so "5"
            // passes but "a" is dropped.
            e.Handled = _regex.IsMatch(e.Text);
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            IsNullOrWhiteSpace(e.Source as TextBox);
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox tb = e.Source as TextBox;
                IsNullOrWhiteSpace(tb);
                // Enter pushes the text to the source at once rather than waiting for focus to
                // leave.
                tb.GetBindingExpression(TextBox.TextProperty)
                    .UpdateSource();  //so that if they tab out afterwards, the data will be valid already
            }
        }
    }
}
