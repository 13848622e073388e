/*
 * Builds a dialog view model that maps IO pins, identified by port and feet, to QIO signal numbers
 * shown in a grid. Callers fill the grid with Add and the signal list with AddSignal. When the
 * user selects a signal in a tree view and then clicks, that signal's ID is written into every
 * selected grid cell. Cells are then re-checked for duplicate text. OK stays disabled until every
 * cell is valid, and GetQioData exports the final mapping.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.Gui.Wpf.Dialog.QIO.IxbeZo.ViewModel;
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.QIOTable.NX1
{
    class QioTableViewModel_NX1 : ViewModelBase
    {
        public GridViewModel Grid { get; } = new GridViewModel();
        /// <summary>
        /// The list starts with one signal whose ID is -1, placed before any added by AddSignal, so
        /// it can be assigned to cells like any other signal.
        /// </summary>
        ObservableCollection<QIOSignalModel> _Signals = new ObservableCollection<QIOSignalModel>()
        {
            new  QIOSignalModel(){ID=-1 }
        };
        ICommand _SelectedItemChangedCommand;
        ICommand _SignalClickCommand;
        ICommand _OKCommand;
        public void Add(IoPin pin, int qio)
        {
            Grid.Add(pin.Port, pin.Feet, qio);
        }
        public void AddSignal(int num)
        {
            Signals.Add(new QIOSignalModel() { ID = num });
        }


        public IList<QioData> GetQioData()
        {
            var r = new List<QioData>();
            foreach(var cell in Grid.Items)
            {
                r.Add(new QioData() { Port = cell.Port, Feet = cell.Feet, QIO = cell.QIO });
            }
            return r;
        }

        public double Height { get { return Grid.ControlHeight + 30; } }

        public ObservableCollection<QIOSignalModel> Signals
        {
            get { return _Signals; }
            set
            {
                if (_Signals != value)
                {
                    _Signals = value;
                    RaisePropertyChanged(nameof(Signals));
                }
            }
        }

        public ICommand SelectedItemChangedCommand
        {
            get
            {
                return _SelectedItemChangedCommand ?? (_SelectedItemChangedCommand = new RelayCommand<RoutedPropertyChangedEventArgs<Object>>(SelectedItemChanged));
            }
        }
        /// <summary>
        /// Records the selection only when the event comes from a TreeView; otherwise the previous
        /// SelectedItem is kept.
        /// </summary>
        void SelectedItemChanged(RoutedPropertyChangedEventArgs<Object> e)
        {
            if (e.Source is TreeView tree)
            {
                SelectedItem = tree.SelectedItem;
            }

        }
        object SelectedItem { get; set; }
        public ICommand SignalClickCommand
        {
            get
            {
                return _SignalClickCommand ?? (_SignalClickCommand = new RelayCommand<MouseButtonEventArgs>(SignalClick));
            }
        }
        /// <summary>
        /// Does nothing unless the last tree selection was a signal, so a selection must happen
        /// before the click.
        /// </summary>
        void SignalClick(MouseButtonEventArgs e)
        {
            if (SelectedItem is QIOSignalModel signal)
            {
                
                foreach (QioCell cell in Grid.SelectedCells)
                {
                    cell.QIO = signal.ID;
                }
                CheckValid();
            }
            
        }
        /// <summary>
        /// Compares text ignoring case, so for cells "5", "5" and "x" the two "5" cells become
        /// invalid and "x" stays valid. Every cell is compared with every other one.
        /// </summary>
        public void CheckValid()
        {
            foreach(var cell in Grid.Items)
            {
                if(string.Compare(cell.Text, "X",true)==0)
                {
                    cell.Valid = true;
                    continue;
                }
                cell.Valid =  !Grid.Items.Any(o => (o != cell && cell.Text.ToUpper() == o.Text.ToUpper()));
            }
        }
        public ICommand OKCommand
        {
            get
            {
                return _OKCommand ?? (_OKCommand = new RelayCommand<Window>((w)=>
                       {
                           w.DialogResult = true;
                       },CanOK
                                ));
            }
        }
        /// <summary>
        /// Reads the flags from the last CheckValid run without recomputing them, and returns true
        /// for an empty grid.
        /// </summary>
        bool CanOK(Window w)
        {
            foreach (var cell in Grid.Items)
            {
               if(!cell.Valid)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
