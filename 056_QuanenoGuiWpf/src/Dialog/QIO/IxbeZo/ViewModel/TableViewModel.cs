/*
 * Couples the QIO grid with the list of signals that can be assigned to its cells. Selecting a
 * signal in a tree view and then clicking applies its ID to every selected cell. After cells are
 * added or assigned, each cell is checked for a QIO it shares with another cell. GetQioData turns
 * the grid back into plain port, foot and QIO records, in row order.
 */
using Quaneno.Core;
using Quaneno.Gui.Wpf.Core.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.Gui.Wpf.Dialog.QIO.IxbeZo.ViewModel
{
    public class TableViewModel : ViewModelBase
    {
        public GridViewModel Grid { get; } = new GridViewModel();
        /// <summary>
        /// Starts with an ID -1 entry, shown as X, so a selected cell can have its assignment
        /// cleared.
        /// </summary>
        private ObservableCollection<QIOSignalModel> _Signals = new ObservableCollection<QIOSignalModel>
        {
            new QIOSignalModel(){ ID = -1 },
        };

        public void AddQIO(MicronPort port, int feet, int qio)
        {
            this.Grid.Add(port, feet, qio);
            this.CheckValid();
        }

        /// <summary>
        /// Appends one signal per ID, in the given order and after the X entry, without removing
        /// duplicates or earlier entries.
        /// </summary>
        public void AddQIO(IList<int> qios)
        {
            foreach (var item in qios)
            {
                Signals.Add(new QIOSignalModel() { ID = item });
            }
        }

        public IList<QioData> GetQioData()
        {
            var qios = new List<QioData>();

            foreach (var cell in this.Grid.Items)
            {
                qios.Add(new QioData()
                {
                    Port = cell.Port,
                    Feet = cell.Feet,
                    QIO = cell.QIO,
                });
            }

            return qios;
        }

        public ObservableCollection<QIOSignalModel> Signals
        {
            get => this._Signals;
            set
            {
                if (this._Signals != value)
                {
                    this._Signals = value;
                    this.RaisePropertyChanged(nameof(Signals));
                }
            }
        }

        private object SelectedItem { get; set; }

        private System.Windows.Input.ICommand _SelectedItemChangedCommand;
        public System.Windows.Input.ICommand SelectedItemChangedCommand
        {
            get => _SelectedItemChangedCommand ?? (_SelectedItemChangedCommand = new RelayCommand<RoutedPropertyChangedEventArgs<object>>(this.SelectedItemChanged));
        }
        /// <summary>
        /// Only the TreeView's current item is kept, for SignalClick to use later.
        /// </summary>
        private void SelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.Source is System.Windows.Controls.TreeView tv)
            {
                this.SelectedItem = tv.SelectedItem;
            }
        }

        private System.Windows.Input.ICommand _SignalClickCommand;
        public System.Windows.Input.ICommand SignalClickCommand
        {
            get => _SignalClickCommand ?? (_SignalClickCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(this.SignalClick));
        }
        private void SignalClick(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Nothing happens unless the selected tree item is a signal rather than some other
            // item.
            if (this.SelectedItem is QIOSignalModel model)
            {
                foreach (var item in this.Grid.SelectedCells)
                {
                    item.QIO = model.ID;
                }

                this.CheckValid();
            }
        }

        /// <summary>
        /// A negative QIO is always valid; any other value is invalid when another cell has the
        /// same number. For example, Q1, Q1 and X mark the two Q1 cells invalid and X valid. Every
        /// cell is compared with every other.
        /// </summary>
        private void CheckValid()
        {
            foreach (var item in Grid.Items)
            {
                if (item.QIO < 0) item.Valid = true;
                else item.Valid = !this.Grid.Items.Any(o => !(o == item) && item.QIO == o.QIO);
            }
        }
    }

    public class QIOSignalModel
    {
        public int ID { get; set; } = -1;
        public override string ToString()
        {
            // Matches QioCell.Text, so a signal and a cell holding its ID read the same.
            return this.ID < 0 ? "X" : string.Format("Q{0}", this.ID);
        }
    }

    public class QioData
    {
        public MicronPort Port { get; set; }
        public int Feet { get; set; }
        public int QIO { get; set; }
    }
}
