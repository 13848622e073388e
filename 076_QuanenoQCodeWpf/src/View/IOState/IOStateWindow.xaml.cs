/*
 * Code-behind for a window with two data grids, one for input state and one for output state. It
 * paints selected cells, their column headers and the first cell of each row that holds a
 * selection using system brushes. On load it links each grid to its view model's state model: the
 * model can move the selection through CurrentCellChanged, and it is given the grid's live
 * SelectedCells collection. dataGrid_Loaded saves the grid's original column header style before
 * it attaches the selection handler, and that handler puts the style back when cells are
 * deselected. The button closes the window with a true dialog result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Quaneno.QCode.Wpf.ViewModel.IOState;
using Quaneno.QCode.Wpf.ViewModel.StateEditor;

namespace Quaneno.QCode.Wpf.View.IOState;

public partial class IOStateWindow : Window
{
    /// <summary>
    /// Built on first use by StyleSelected and shared by every highlighted column header.
    /// </summary>
    private Style _styleSelected;

    /// <summary>
    /// CencelCellPorperty restores these brushes; background and border share the window brush, so
    /// the border blends into the cell.
    /// </summary>
    private Brush CellBackground { get; } = SystemColors.WindowBrush;

    private Brush CellBorderBrush { get; } = SystemColors.WindowBrush;

    private Brush CellForeground { get; } = SystemColors.ControlTextBrush;

    /// <summary>
    /// Used both for highlighted column headers and for the first-column cell of any row that
    /// contains a selected cell.
    /// </summary>
    private Brush ActiveHeadBackground { get; } = SystemColors.ActiveBorderBrush;

    public IOStateWindow()
    {
        InitializeComponent();
        // The DataContext is read at Loaded rather than in the constructor, so it must be an
        // IOStateViewModel by then.
        this.Loaded += (sender, e) =>
        {
            IOStateViewModel viewModel = this.DataContext as IOStateViewModel;
            viewModel.Input.StateModel.CurrentCellChanged += Input_SetCurrentCell1;
            viewModel.Output.StateModel.CurrentCellChanged += Output_SetCurrentCell;
            // Delete State and Clear State work on the cells selected in each grid.
            viewModel.Input.StateModel.SelectionCells = dataGrid_input.SelectedCells;
            viewModel.Output.StateModel.SelectionCells = dataGrid.SelectedCells;
        };
    }

    /// <summary>
    /// Creates the header style once; it fills the header with ActiveHeadBackground and centres its
    /// content.
    /// </summary>
    private Style StyleSelected
    {
        get
        {
            if (_styleSelected == null)
            {
                _styleSelected = new Style();
                _styleSelected.Setters.Add(new Setter(Border.BackgroundProperty, ActiveHeadBackground));
                _styleSelected.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
            }
            return _styleSelected;
        }
    }

    /// <summary>
    /// Holds the ColumnHeaderStyle captured in dataGrid_Loaded; assigning it back to a column
    /// removes the StyleSelected highlight.
    /// </summary>
    private Style HeaderStyle { get; set; }

    private void SetSelectedCellPorperty(DataGridCell cell)
    {
        // Null is skipped because GetDataGridCell returns null for cells whose content has not
        // been generated.
        if (cell != null)
        {
            cell.Background = SystemColors.HighlightBrush;
            cell.BorderBrush = SystemColors.DesktopBrush;
            cell.Foreground = SystemColors.HighlightTextBrush;
        }
    }

    private void CencelCellPorperty(DataGridCell cell)
    {
        if (cell != null)
        {
            cell.Background = CellBackground;
            cell.BorderBrush = CellBorderBrush;
            cell.Foreground = CellForeground;
        }
    }

    /// <summary>
    /// Asks the column for the content element of the row item and returns that element's parent
    /// cell; gives null when the column is null or no content exists.
    /// </summary>
    public static DataGridCell GetDataGridCell(DataGridCellInfo cellInfo)
    {
        if (cellInfo.Column != null)
        {
            FrameworkElement cellContent = cellInfo.Column.GetCellContent(cellInfo.Item);
            if (cellContent != null)
            {
                return (DataGridCell)cellContent.Parent;
            }
        }
        return null;
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
    }

    private void dataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
    {
        DataGrid dataGrid = sender as DataGrid;
        var headStyleElse = new System.Collections.Generic.List<DataGridColumn>();
        // Commits any pending edit before the painting changes, so a typed value is kept when the
        // selection moves.
        dataGrid.CommitEdit();
        //脱离选择状态
        foreach (var item in e.RemovedCells)
        {
            if (item.Column != null)
            {
                item.Column.HeaderStyle = HeaderStyle;
            }
            DataGridCell cell = GetDataGridCell(item);
            if (cell != null)
            {
                CencelCellPorperty(cell);
            }
            // Also resets the first-column cell of the removed cell's row, because that cell marks
            // rows that hold a selection.
            int index = dataGrid.Items.IndexOf(item.Item);
            if (index > -1)
            {
                //当前行列首
                cell = GetDataGridCell(new DataGridCellInfo(dataGrid.Items[index], dataGrid.Columns[0]));
                CencelCellPorperty(cell);
            }
        }
        //进入选择状态
        foreach (var item in dataGrid.SelectedCells)
        {
            if (item.Column != null)
            {
                // The first displayed column works as a row head, so its column header is never
                // highlighted.
                if (item.Column.DisplayIndex > 0)
                {
                    item.Column.HeaderStyle = StyleSelected;
                    headStyleElse.Add(item.Column);
                }
            }
            // A first-column cell is painted as selected only when it is the only selected cell;
            // in a larger selection it keeps the row-head look.
            if (dataGrid.SelectedCells.Count == 1 || item.Column.DisplayIndex > 0)
            {
                DataGridCell cell = GetDataGridCell(item);
                SetSelectedCellPorperty(cell);
            }
            //当前行列首
            if (item.Column.DisplayIndex > 0)
            {
                int index = dataGrid.Items.IndexOf(item.Item);
                // Example: selecting the cell at row 2, display index 3 highlights header 3 and
                // paints row 2's Columns[0] cell with ActiveHeadBackground.
                DataGridCell head = GetDataGridCell(new DataGridCellInfo(dataGrid.Items[index], dataGrid.Columns[0]));
                if (head != null)
                {
                    head.Background = ActiveHeadBackground;
                    head.BorderBrush = ActiveHeadBackground;
                    head.Foreground = CellForeground;
                }
            }
        }
        // Every column not collected above gets the original header style back. This clears
        // highlights that RemovedCells did not cover.
        foreach (var column in dataGrid.Columns)
        {
            if (!headStyleElse.Contains(column) && column.HeaderStyle != HeaderStyle)
            {
                column.HeaderStyle = HeaderStyle;
            }
        }
    }

    private void dataGrid_Loaded(object sender, RoutedEventArgs e)
    {
        DataGrid dataGrid = sender as DataGrid;
        HeaderStyle = dataGrid.ColumnHeaderStyle;
        // Selects the top-left cell when nothing is selected. The handler is attached afterwards,
        // so this first selection is not painted.
        if (dataGrid.SelectedCells.Count == 0 && dataGrid.Items.Count > 0 && dataGrid.Columns.Count > 0)
        {
            var item = new DataGridCellInfo(dataGrid.Items[0], dataGrid.Columns[0]);
            dataGrid.SelectedCells.Add(item);
        }
        dataGrid.SelectedCellsChanged += dataGrid_SelectedCellsChanged;
    }

    void dataGrid_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        IInputElement focused = e.NewFocus;
        // The edit is cancelled only when focus moves to something other than a text box or a
        // cell. Moving into a cell editor or another cell keeps it, and so does a null NewFocus.
        if (focused != null && !(focused is TextBox) && !(focused is DataGridCell))
        {
            (sender as DataGrid).CancelEdit();
        }
    }

    private void Output_SetCurrentCell(CellInfo obj)
    {
        GridSetCurrentCell(dataGrid, obj);
    }

    private void Input_SetCurrentCell1(CellInfo obj)
    {
        GridSetCurrentCell(dataGrid_input, obj);
    }

    /// <summary>
    /// Replaces the selection with the single cell at info.Row and info.Col, which index Items and
    /// Columns, then scrolls it into view. Clearing first lets SelectedCellsChanged repaint the old
    /// cells.
    /// </summary>
    private void GridSetCurrentCell(DataGrid grid, CellInfo info)
    {
        grid.SelectedCells.Clear();
        DataGridCellInfo cell = new DataGridCellInfo(grid.Items[info.Row], grid.Columns[info.Col]);
        grid.SelectedCells.Add(cell);
        grid.ScrollIntoView(grid.Items[info.Row], grid.Columns[info.Col]);
    }
}
