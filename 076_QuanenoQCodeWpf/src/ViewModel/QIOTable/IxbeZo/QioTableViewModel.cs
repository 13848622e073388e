/*
 * Edits a grid of port and pin cells for a dialog, where each cell carries a QIO signal number.
 * Rows are filled with AddData and the available signals with AddSignal. The user picks a signal
 * in a tree view, which SelectedItemChangedCommand records; SignalClickCommand then writes that
 * signal's ID into every selected grid cell and re-runs CheckValid. OK is enabled only while every
 * cell is valid, and GetQioData copies the cells back out as plain QioData records.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.Gui.Wpf.Dialog.QIO.IxbeZo.ViewModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.QIOTable.IxbeZo
{
    class QioTableViewModel : ViewModelBase
    {
        public QioTableViewModel()
        {
            Grid = new GridViewModel();
        }
        public GridViewModel Grid { get; }

        /// <summary>
        /// Grid height plus a fixed 30 units for the rest of the layout.
        /// </summary>
        public double Height => Grid.ControlHeight + 30;

        public void AddData(Core.IoPin pin, int qio)
        {
            Grid.Add(pin.Port, pin.Feet, qio);
        }
        /// <summary>
        /// The list starts with one signal whose ID is -1, ahead of any signal added by AddSignal.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<QIOSignalModel> _Signals =
            new System.Collections.ObjectModel.ObservableCollection<QIOSignalModel>()
            {
                new QIOSignalModel()
                {
                    ID = -1
                }
            };
        public void AddSignal(int num)
        {
            this.Signals.Add(new QIOSignalModel
            {
                ID = num
            });
        }

        public IList<QioData> GetQioData()
        {
            var gp = new List<QioData>();
            foreach (QioCell item in this.Grid.Items)
            {
                gp.Add(new QioData() { Port = item.Port, Feet = item.Feet, QIO = item.QIO });
            }
            return gp;
        }

        public System.Collections.ObjectModel.ObservableCollection<QIOSignalModel> Signals
        {
            get => _Signals;
            set
            {
                if (_Signals != value)
                {
                    _Signals = value;
                    RaisePropertyChanged("Signals");
                }
            }
        }

        object SelectedItem { get; set; }
        ICommand _SelectedItemChangedCommand;

        public ICommand SelectedItemChangedCommand
        {
            get
            {
                return _SelectedItemChangedCommand ?? (_SelectedItemChangedCommand = new RelayCommand<RoutedPropertyChangedEventArgs<object>>(SelectedItemChanged));
            }
        }
        /// <summary>
        /// Only selections raised from a TreeView are recorded; other sources leave the previous
        /// selection in place.
        /// </summary>
        void SelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.Source is TreeView tv)
            {
                SelectedItem = tv.SelectedItem;
            }
        }

        ICommand _SignalClickCommand;
        public ICommand SignalClickCommand
        {
            get
            {
                return _SignalClickCommand ?? (_SignalClickCommand = new RelayCommand<MouseButtonEventArgs>(SignalClick));
            }
        }
        void SignalClick(MouseButtonEventArgs e)
        {
            // Nothing happens unless the remembered tree selection is a signal, for example before
            // anything has been selected.
            if (SelectedItem is QIOSignalModel signal)
            {
                foreach (QioCell cell in this.Grid.SelectedCells)
                {
                    cell.QIO = signal.ID;
                }
                this.CheckValid();
            }
        }
        /// <summary>
        /// A cell whose text is "X", in any case, is always valid; any other cell is invalid when
        /// another cell shows the same text ignoring case. For cells "A1", "a1", "X", "X", both A1
        /// cells are invalid and both X cells are valid.
        /// </summary>
        public void CheckValid()
        {
            foreach (QioCell item in this.Grid.Items)
            {
                if (string.Compare(item.Text, "X", true) == 0)
                {
                    item.Valid = true;
                    continue;
                }
                item.Valid = !this.Grid.Items.Any(o => o != item && item.Text.ToUpper() == o.Text.ToUpper());
            }
        }

        ICommand _OKCommand;
        public ICommand OKCommand =>
            _OKCommand ?? (_OKCommand = new RelayCommand<Window>(w => w.DialogResult = true, CanOK));
        /// <summary>
        /// Returns false on the first invalid cell; an empty grid passes.
        /// </summary>
        bool CanOK(Window w)
        {
            foreach (QioCell item in this.Grid.Items)
            {
                if (!item.Valid) return false;
            }
            return true;
        }
    }
}
