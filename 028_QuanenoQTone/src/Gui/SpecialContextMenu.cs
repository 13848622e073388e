/*
 * Context menu for a DataGrid that makes sure the grid has a current cell whenever the menu opens.
 * The grid is taken from PlacementTarget on the first opening and kept in DataGrid, whose setter
 * raises PropertyChanged so bindings on the menu can follow it.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// Special ContextMenu.
    /// </summary>
    internal class SpecialContextMenu : ContextMenu, INotifyPropertyChanged
    {
        private DataGrid _dataGrid;
        protected override void OnOpened(System.Windows.RoutedEventArgs e)
        {
            // Looked up only while unset, so a grid assigned earlier, or found on a previous
            // opening, is kept.
            if (DataGrid == null)
            {
                var placementTarget = this.GetValue(PlacementTargetProperty);
                DataGrid = placementTarget as DataGrid;
            }
            if(DataGrid!=null)
            {
                // If no cell is current but some are selected, the first selected cell becomes
                // current before the menu shows. The requery makes WPF re-evaluate CanExecute, so
                // the menu's commands see the new current cell.
                if (DataGrid.CurrentCell.Column == null)
                {
                    if (DataGrid.SelectedCells != null && DataGrid.SelectedCells.Count > 0)
                    {
                        DataGrid.CurrentCell = DataGrid.SelectedCells[0];
                        CommandManager.InvalidateRequerySuggested();
                    }
                }
            }
            base.OnOpened(e);
        }

        public DataGrid DataGrid
        {
            get { return _dataGrid; }
            set { _dataGrid = value; OnPropertyChanged("DataGrid"); }
        }



        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }



    }
}
