/*
 * Backs a table-editing dialog: it keeps a list of named tables, routes the current selection
 * through the grid view model, and exposes commands to add, remove, rename, copy and fill tables.
 * The selection lives only in GridViewModel. Setting it first copies the Minimum and Maximum
 * bounds into the grid, so bounds changed later reach the grid only on the next selection change.
 * Add, copy and remove each finish by assigning SelectedItem, so the grid moves to the affected
 * table or, when none remain, to an empty one. Key presses from the view are forwarded to the
 * grid's copy and delete commands.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.QCode.Wpf.ViewModel.Table
{
    public class TableViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Adds one item per table, in collection order, and selects the first so the grid opens on
        /// it; an empty collection leaves nothing selected.
        /// </summary>
        public static TableViewModel Create(DataTableCollection tables)
        {
            TableViewModel model = new TableViewModel();
            foreach (DataTable table in tables)
            {
                model.Items.Add(TableItem.Create(model.Items, table));
            }

            if (model.Items.Count > 0)
            {
                model.SelectedItem = model.Items[0];
            }

            return model;
        }

        public ObservableCollection<TableItem> Items { get; } = new ObservableCollection<TableItem>();

        public TableGridViewModel GridViewModel { get; } = new TableGridViewModel();

        /// <summary>
        /// This property has no backing field: reads and writes go to GridViewModel.SelectedItem,
        /// and the change notice is raised only when the value actually differs.
        /// </summary>
        public TableItem SelectedItem
        {
            get
            {
                return GridViewModel.SelectedItem;
            }

            set
            {
                if (GridViewModel.SelectedItem != value)
                {
                    // The bounds are assigned before the item, so they are already in place when
                    // the grid receives the new selection.
                    GridViewModel.Maximum = Maximum;
                    GridViewModel.Minimum = Minimum;
                    GridViewModel.SelectedItem = value;

                    RaisePropertyChanged("SelectedItem");
                }
            }
        }

        private int _start = 0;
        public int Start
        {
            get
            {
                return _start;
            }

            set
            {
                if (_start != value)
                {
                    _start = value;
                    RaisePropertyChanged("Start");
                }
            }
        }

        private int _increase = 0;
        public int Increase
        {
            get
            {
                return _increase;
            }

            set
            {
                if (_increase != value)
                {
                    _increase = value;
                    RaisePropertyChanged("Increase");
                }
            }
        }

        private int _minimum = 0;
        public int Minimum
        {
            get
            {
                return _minimum;
            }

            set
            {
                if (_minimum != value)
                {
                    _minimum = value;
                    RaisePropertyChanged("Minimum");
                }
            }
        }

        private int _maximum = 256;
        public int Maximum
        {
            get
            {
                return _maximum;
            }

            set
            {
                if (_maximum != value)
                {
                    _maximum = value;
                    RaisePropertyChanged("Maximum");
                }
            }
        }

        private bool _recycle = true;
        public bool Recycle
        {
            get
            {
                return _recycle;
            }

            set
            {
                if (_recycle != value)
                {
                    _recycle = value;
                    RaisePropertyChanged("Recycle");
                }
            }
        }

        private bool _hexadecimal = true;
        public bool Hexadecimal
        {
            get
            {
                return _hexadecimal;
            }

            set
            {
                if (_hexadecimal != value)
                {
                    _hexadecimal = value;
                    RaisePropertyChanged("Hexadecimal");
                }
            }
        }

        private ICommand _addCommand;
        public ICommand AddCommand
        {
            get
            {
                // The command is created on first read and cached, so bindings get the same
                // instance each time.
                return _addCommand ?? (_addCommand = new RelayCommand(AddItem));
            }
        }
        private void AddItem()
        {
            var table = new TableItem(Items) { Name = GetName() };

            Items.Add(table);

            SelectedItem = table;
        }

        /// <summary>
        /// Returns the first unused name of the form TableN, with N counting up from 1. For
        /// example, with items named table1 and Table2, the case-insensitive check skips both and
        /// yields Table3.
        /// </summary>
        private string GetName()
        {
            int i = 1;
            string name = string.Format("Table{0}", i);

            while( IsDuplicated(name) )
            {
                name = string.Format("Table{0}", ++i);
            }

            return name;
        }
        
        private bool IsDuplicated(string name)
        {
            foreach(var item in Items)
            {
                // Names that differ only in case count as duplicates.
                if (string.Compare(item.Name, name, true) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        private ICommand _removeCommand;
        public ICommand RemoveCommand
        {
            get
            {
                // Remove, rename and copy are disabled while nothing is selected, which keeps
                // their handlers from dereferencing a null SelectedItem.
                return _removeCommand ?? (_removeCommand = new RelayCommand(RemoveItem, () => SelectedItem != null));
            }
        }
        private void RemoveItem()
        {
            // The position is read before removal, because afterwards the item is no longer in the
            // list.
            int index = Items.IndexOf(SelectedItem);

            Items.Remove(SelectedItem);

            if ( Items.Count > 0 )
            {
                // Selects the item that moved into the removed slot, or the new last item if the
                // last one was removed. For example, removing index 2 of three leaves Count 2, so
                // Items[1] is chosen.
                SelectedItem = index < Items.Count ? Items[index] : Items[Items.Count - 1];
            }
            else
            {
                // With no tables left, the selection is cleared and the grid is given an empty
                // table so it stops showing the removed one.
                SelectedItem = null;
                GridViewModel.Table = new DataTable();
            }
        }

        private ICommand _ReNameCommand;
        public ICommand ReNameCommand
        {
            get
            {
                return _ReNameCommand ?? (_ReNameCommand = new RelayCommand(ReNameItem, () => SelectedItem != null));
            }
        }
        private void ReNameItem()
        {
            // This only turns on in-place editing; FocusChanged turns it off again when
            // GetEditFocusCommand runs.
            SelectedItem.IsEditable = true;
        }

        private ICommand _CopyToCommand;
        public ICommand CopyToCommand
        {
            get
            {
                return _CopyToCommand ?? (_CopyToCommand = new RelayCommand(CopyTo, () => SelectedItem != null));
            }
        }
        private void CopyTo()
        {
            // The clone gets a fresh name from GetName, so it does not repeat the source's name.
            TableItem item = SelectedItem.Clone();
            item.Name = GetName();
            Items.Add(item);

            SelectedItem = item;
        }

        private ICommand _generateCommand;
        public ICommand GenerateCommand
        {
            get
            {
                // Passes Start, Increase and Recycle to the grid's Generate. The command is
                // enabled only when a table is selected and the grid also reports that it can
                // generate.
                return _generateCommand ?? (_generateCommand = new RelayCommand(
                    () => { GridViewModel.Generate(Start, Increase, Recycle);},
                    () => SelectedItem != null && GridViewModel.CanGenerate()));
            }
        }

        private ICommand _getEditFocusCommand;
        public ICommand GetEditFocusCommand
        {
            get
            {
                return _getEditFocusCommand ?? (_getEditFocusCommand = new RelayCommand<RoutedEventArgs>(FocusChanged));
            }
        }
        private void FocusChanged(RoutedEventArgs e)
        {
            if (SelectedItem != null)
            {
                SelectedItem.IsEditable = false;
            }
        }

        private ICommand _PreviewKeyDownCommand;
        public ICommand PreviewKeyDownCommand
        {
            get
            {
                return _PreviewKeyDownCommand ?? (_PreviewKeyDownCommand = new RelayCommand<KeyEventArgs>(PreviewKeyDown));
            }
        }
        private void PreviewKeyDown(KeyEventArgs e)
        {
            // Ctrl+C fires only with Control alone, so Ctrl+Shift+C is ignored, and Delete fires
            // only with no modifiers. Each is forwarded only if the grid's command can execute.
            if(e.Key == Key.C && e.KeyboardDevice.Modifiers == ModifierKeys.Control && GridViewModel.CopyCommand.CanExecute(this))
            {
                GridViewModel.CopyCommand.Execute(this);
            }

            if (e.Key == Key.Delete && e.KeyboardDevice.Modifiers == ModifierKeys.None && GridViewModel.RemoveSelectionCommand.CanExecute(this))
            {
                GridViewModel.RemoveSelectionCommand.Execute(this);
            }
        }
        
        private ICommand _OKCommand;
        public ICommand OKCommand
        {
            get
            {
                // Setting DialogResult on a window opened with ShowDialog closes it and returns
                // true to the caller; the window arrives as the command parameter.
                return _OKCommand ?? (_OKCommand = new RelayCommand<Window>(w => w.DialogResult = true));
            }
        }
    }
}
