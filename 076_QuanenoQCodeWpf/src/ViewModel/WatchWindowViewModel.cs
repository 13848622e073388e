/*
 * Serves directly as the observable list of watch rows and keeps that list in step with
 * DebugService. Rows are added only when the service raises OnWatchAdd, whether the request came
 * from the add dialog or from a drop. Removals and moves are applied to this list and mirrored on
 * the service by index. Loading a project empties the list. Mode sets the number format on every
 * row, and each row re-formats its value when its watch info changes.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

using GalaSoft.MvvmLight.CommandWpf;

using Quaneno.QCode.Wpf.Model;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View;
using Quaneno.QCode.Wpf.ViewModel.Debug;
using Quaneno.QCode.Core.Project;
using Quaneno.USBClassLibrary;

namespace Quaneno.QCode.Wpf.ViewModel
{
    public class WatchWindowViewModel : ObservableCollection<WatchItemModel>
    {
        public WatchWindowViewModel(DataService service, DebugService debuger)
        {
            service.OnLoad += (IProject e) => { Clear(); };
            
            Debuger = debuger;

            Debuger.OnWatchAdd += (WatchItem e) =>
            {
                // A new row takes the list's current Mode, so it matches the existing rows.
                Add(new WatchItemModel() { Mode = this.Mode, Watch = e });
            };
        }

        private DebugService    Debuger { get; }

        private DisplayMode _Mode = DisplayMode.Hex;
        public DisplayMode Mode
        {
            get
            {
                return _Mode;
            }
            set
            {
                if(_Mode != value)
                {
                    _Mode = value;

                    // The new format is pushed to every existing row before the list announces its
                    // own change.
                    foreach(var data in this) { data.Mode = value; }

                    // ObservableCollection's protected OnPropertyChanged raises the notice, since
                    // this class does not derive from ViewModelBase.
                    OnPropertyChanged(new PropertyChangedEventArgs("Mode"));
                }
            }
        }
        
        private WatchItemModel _SelectedItem = null;
        public WatchItemModel SelectedItem
        {
            get
            {
                return _SelectedItem;
            }
            set
            {
                if(_SelectedItem != value)
                {
                    _SelectedItem = value;

                    this.OnPropertyChanged(new PropertyChangedEventArgs("SelectedItem"));
                }
            }
        }

        /// <summary>
        /// Index of the first row whose IsSelected is set, or -1 when none is; it does not depend
        /// on SelectedItem.
        /// </summary>
        public int  SelectedIndex
        {
            get
            {
                for(int i = 0; i < Count; i++) { if(this[i].IsSelected) { return i; } }

                return -1;
            }
        }

        private ICommand _AddCommand = null;
        public ICommand AddCommand
        {
            get
            {
                // Adding is disabled once the list holds 256 rows.
                return _AddCommand ?? (_AddCommand = new RelayCommand(Add, () => { return this.Count < 256; }));
            }
        }
        private void Add()
        {
            AddWatchViewModel   vm = new AddWatchViewModel();

            // A watch is requested only when the dialog is accepted, using the trimmed symbol. No
            // row is added here; the row comes from OnWatchAdd.
            if(ShowDialogService.ShowDialog<AddWatchWindow>(vm) == true)
            { Debuger.AddWatch(new WatchItem(vm.Symbol.Trim())); }
        }

        private ICommand _RemoveCommand = null;
        public  ICommand RemoveCommand
        {
            get
            {
                return _RemoveCommand ?? (_RemoveCommand = new RelayCommand(Remove));
            }
        }
        private void    Remove()
        {
            // The loop walks backwards so that RemoveAt does not shift the indices still to be
            // visited. Each removed watch is also dropped from the debug service.
            for(int i = Count - 1; i >= 0; i--)
            {
                if(this[i].IsSelected)
                {
                    Debuger.RemoveWatch(this[i].Watch);
                    RemoveAt(i);
                }
            }
        }

        private ICommand _RemoveAllCommand = null;
        public ICommand RemoveAllCommand
        {
            get
            {
                return _RemoveAllCommand ?? (_RemoveAllCommand = new RelayCommand(RemoveAll));
            }
        }
        private void RemoveAll()
        {
            Clear();
            Debuger.Clear();
        }

        private ICommand _moveUpCommand = null;
        public  ICommand MoveUpCommand
        {
            get
            {
                // The command is enabled by SelectedItem, but the move itself acts on every row's
                // IsSelected flag.
                return _moveUpCommand ?? (_moveUpCommand = new RelayCommand(MoveUp, () => { return SelectedItem != null; }));
            }
        }
        private void    MoveUp()
        {
            // Each selected row that sits below an unselected row moves up one place, and the
            // service receives the same move. Scanning from index 1 upward moves a run of selected
            // rows together. For example, with rows A, B*, C*, B first moves to index 0, then C
            // finds the unselected A above it and moves up, giving B, C, A. A selected row already
            // at the top does not move.
            for(int i = 1; i < Count; i++)
            {
                if(this[i].IsSelected && (this[i - 1].IsSelected == false))
                {
                    MoveItem(i, i - 1);
                    Debuger.MoveWatch(i, i - 1);
                }
            }
        }

        private ICommand _moveDownCommand = null;
        public  ICommand MoveDownCommand
        {
            get
            {
                return _moveDownCommand ?? (_moveDownCommand = new RelayCommand(MoveDown, () => { return SelectedItem != null; }));
            }
        }
        private void    MoveDown()
        {
            // Mirrors MoveUp, scanning from the second-to-last row down to 0 so that a run of
            // selected rows shifts down together; a selected last row does not move.
            for(int i = Count - 2; i >= 0; i--)
            {
                if(this[i].IsSelected && (this[i + 1].IsSelected == false))
                {
                    MoveItem(i, i + 1);
                    Debuger.MoveWatch(i, i + 1);
                }
            }
        }

        public  ICommand DropCommand
        {
            get
            {
                // A new command is built on every read. The symbol added is the current selection
                // text from LayoutManager, trimmed.
                return new RelayCommand<System.Windows.DragEventArgs>((e) =>
                {
                    string symbol = LayoutManager.GetSelectionText().Trim();
                    Debuger.AddWatch(new WatchItem(symbol));
                });
            }
        }
    }

    /// <summary>
    /// Wraps one WatchItem for display in the watch list.
    /// </summary>
    public  class   WatchItemModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private WatchItem   _Watch = null;
        public  WatchItem   Watch
        {
            get
            {
                return _Watch;
            }
            set
            {
                // Every set detaches the handler from the old watch and attaches it to the current
                // one, even when the same instance is assigned again, so a watch never carries two
                // subscriptions from this row.
                if(_Watch != null) { _Watch.OnInfoChange -= OnInfoChange; }
                if(_Watch != value)
                {
                    _Watch = value;
                    RaisePropertyChanged("Data");
                    RaisePropertyChanged("Name");
                }
                if(_Watch != null) { _Watch.OnInfoChange += OnInfoChange; }
            }
        }

        private WatchInfo   Info { get { return Watch.Info; } }
        private void OnInfoChange(WatchInfo obj)
        {
            // Data is announced again through the UI dispatcher so that bindings read the new
            // value on the UI thread.
            System.Windows.Application.Current.Dispatcher.Invoke(() => { RaisePropertyChanged("Data"); });
        }
        
        private DisplayMode _Mode = DisplayMode.Hex;
        public  DisplayMode Mode
        {
            get
            {
                return _Mode;
            }
            set
            {
                if(_Mode != value)
                {
                    _Mode = value;

                    RaisePropertyChanged("Data");
                    RaisePropertyChanged("Mode");
                }
            }
        }

        public string   Name { get { return Watch.Name; } }
        public string   Data
        {
            get
            {
                // Rules are checked in order. A value text containing "optimized out" is shown as
                // it is. Float and double types, matched in any case, show Value in its default
                // format whatever the Mode. Any other value follows Mode, and Hex casts to long
                // first, so 255 gives "0xFF" and 5 gives "0x05".
                if(Info != null)
                {
                    if(Info.ValueString.Contains("optimized out")) { return Info.ValueString; }
                    
                    switch(Info.Type?.ToLower())
                    {
                    case "float" :
                    case "double" :
                        return $"{Info.Value}";
                    }

                    switch(Mode)
                    {
                    case DisplayMode.Hex :      return $"0x{Convert.ToString((long)Info.Value, 16).PadLeft(2, '0').ToUpper()}";
                    case DisplayMode.Dec :      return $"{Info.Value}";
                    case DisplayMode.Binary :   return ConverToBinary((long)Info.Value);
                    }
                }

                return string.Empty;
            }
        }
        /// <summary>
        /// Splits the binary digits into groups of four from the right, joined by underscores,
        /// after padding to at least four digits. For example, 5 gives "0b0101", and 300
        /// ("100101100", nine digits, so a first group of one) gives "0b1_0010_1100".
        /// </summary>
        private string  ConverToBinary(long value)
        {
            string  binary = Convert.ToString(value, 2).PadLeft(4, '0');
            StringBuilder   builder = new StringBuilder();
            int     offset = binary.Length % 4;

            offset = (offset > 0) ? offset : 4;
            builder.Append(binary.Substring(0, offset));

            while(offset < binary.Length)
            {
                builder.Append("_");
                builder.Append(binary.Substring(offset, 4));

                offset += 4;
            }
            
            return $"0b{builder}";
        }
        
        private bool _isSelected = false;
        public bool  IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if(_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }
    }
}
