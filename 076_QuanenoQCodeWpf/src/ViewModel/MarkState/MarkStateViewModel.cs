/*
 * Shows several EditorViewModel grids as tabs that share one path editor, and sends edit commands
 * to the grid whose tab is selected. The constructor builds the path editor, wires its rename and
 * double-click events, then calls Initialize to make one TabItem per editor and hook each editor's
 * cell-add event. Renaming a path rewrites matching cell texts in every grid, and double-clicking
 * a path writes it into the selected grid. Adding a cell creates a path from that cell's text. For
 * each of the seven commands, both CanExecute and Execute go to the selected editor's command of
 * the same name.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View.MarkState;
using Quaneno.QCode.Wpf.ViewModel.MarkState.Grid;
using Quaneno.QCode.Wpf.ViewModel.StateEditor;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.MarkState
{
    public class MarkStateViewModel : ViewModelBase
    {
        public ObservableCollection<System.Windows.Controls.TabItem> ItemSource { get; set; } = new ObservableCollection<System.Windows.Controls.TabItem>();

        int _selectedTabIndex = -1;

        public MarkStateViewModel(params EditorViewModel[] items)
        {
            // The reserved names X and PowerOn are given to the path editor here. ReservePaths
            // reads and replaces the same list later.
            PathModel = new PathEditorViewModel()
            {
                DefaultName = "Path",
                ReservePathes = new List<string>() { "X", "PowerOn" },
            };
            PathModel.OnPathChanged += PathModel_OnPathChanged;
            PathModel.OnPathDoubleClick += PathModel_OnPathSelected;
            Items = items;

            Initialize();

        }

        public IPathEditor PathModel { get; }

        /// <summary>
        /// Ignores empty names and the no-selection state (index -1) before passing the path to the
        /// selected grid.
        /// </summary>
        void PathModel_OnPathSelected(string obj)
        {
            if (!string.IsNullOrEmpty(obj) && SelectedTabIndex >= 0)
                Items[SelectedTabIndex].ModifyValue(obj);
        }



        /// <summary>
        /// Matching is case-insensitive over every cell of every editor, so renaming Path1 to Path2
        /// also rewrites a cell that reads path1.
        /// </summary>
        void PathModel_OnPathChanged(string oldValue, string value)
        {
            foreach (var editor in Items)
            {
                foreach (var cell in editor.Items)
                {
                    if (string.Compare(cell.Text, oldValue,true) == 0)
                    {
                        cell.Text = value;
                    }
                }
            }
        }

        public IList<EditorViewModel> Items { get; }

        /// <summary>
        /// Each call adds another tab and another OnAddCell handler for every editor, so the tabs
        /// come from the constructor's single call. The tab header copies the editor's Label once,
        /// at that moment.
        /// </summary>
        public void Initialize()
        {
            foreach (var v in Items)
            {
                // The new cell's text is trimmed before it becomes a path in the path editor's
                // currently selected collection.
                v.OnAddCell += (cell) => { PathModel.CreateQCPath(cell.Text.Trim(), PathModel.SelectedCollection); };

                ItemSource.Add(new System.Windows.Controls.TabItem()
                {
                    Header = new System.Windows.Controls.TextBlock() { Text = v.Label },
                    Content = new GridControl() { DataContext = v }
                });
            }
        }

        /// <summary>
        /// Raises a change only when the index differs. SelectItem reads this value on every call,
        /// so command state follows the tab selection.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set
            {
                if (_selectedTabIndex != value)
                {
                    _selectedTabIndex = value;
                    RaisePropertyChanged("SelectedTabIndex");
                }
            }
        }
        /// <summary>
        /// Null when no tab is selected or the index is past the end of the editor list. In that
        /// case every CanX below returns false and every X does nothing.
        /// </summary>
        EditorViewModel SelectItem { get { return (SelectedTabIndex >= 0 && SelectedTabIndex < Items.Count) ? Items[SelectedTabIndex] : null; } }


        public IEnumerable<string> ReservePaths { get { return PathModel.ReservePathes; } set { PathModel.ReservePathes = value; } }

        /// <summary>
        /// These write-only properties convert the incoming paths through CreateQCPath and replace
        /// the matching foreground or background layer in the path editor.
        /// </summary>
        public IEnumerable<IPath> Pathes { set { PathModel.Foreground = PathModel.CreateQCPath(value); } }
        public IEnumerable<IPath> Background1s { set { PathModel.Background1 = PathModel.CreateQCPath(value); } }

        public IEnumerable<IPath> Background2s { set { PathModel.Background2 = PathModel.CreateQCPath(value); } }

        public IEnumerable<IPath> Background3s { set { PathModel.Background3 = PathModel.CreateQCPath(value); } }


        #region Command

        public ICommand AddCommand
        {
            // Created on first read and then cached, as are the other commands below.
            get { return _AddCommand ?? (_AddCommand = new RelayCommand(Add, CanAdd)); }
        }
        bool CanAdd()
        {
            return SelectItem?.AddCommand.CanExecute(null) ?? false;
        }
        void Add()
        {
            SelectItem?.AddCommand.Execute(null);
        }
        RelayCommand _AddCommand;



        public ICommand RemoveCommand
        {
            get { return _RemoveCommand ?? (_RemoveCommand = new RelayCommand(Remove, CanRemove)); }
        }
        bool CanRemove()
        {
            return SelectItem?.RemoveCommand.CanExecute(null) ?? false;
        }
        void Remove()
        {
            SelectItem?.RemoveCommand.Execute(null);
        }
        RelayCommand _RemoveCommand;


        public ICommand UndoCommand
        {
            get { return _UndoCommand ?? (_UndoCommand = new RelayCommand(Undo, CanUndo)); }
        }
        bool CanUndo()
        {
            return SelectItem?.UndoCommand.CanExecute(null) ?? false;
        }
        void Undo()
        {
            SelectItem?.UndoCommand.Execute(null);
        }
        RelayCommand _UndoCommand;


        public ICommand RedoCommand
        {
            get { return _RedoCommand ?? (_RedoCommand = new RelayCommand(Redo, CanRedo)); }
        }
        bool CanRedo()
        {
            return SelectItem?.RedoCommand.CanExecute(null) ?? false;
        }
        void Redo()
        {
            SelectItem?.RedoCommand.Execute(null);
        }
        RelayCommand _RedoCommand;


        #region Cut Command

        public ICommand CutCommand
        {
            get { return _CutCommand ?? (_CutCommand = new RelayCommand(Cut, CanCut)); }
        }

        bool CanCut()
        {
            return SelectItem?.CutCommand.CanExecute(null) ?? false;
        }
        void Cut()
        {
            SelectItem?.CutCommand.Execute(null);
        }
        RelayCommand _CutCommand;

        #endregion

        #region Copy Command

        public ICommand CopyCommand
        {
            get { return _CopyCommand ?? (_CopyCommand = new RelayCommand(Copy, CanCopy)); }
        }

        bool CanCopy()
        {
            return SelectItem?.CopyCommand.CanExecute(null) ?? false;
        }
        void Copy()
        {
            SelectItem?.CopyCommand.Execute(null);
        }
        RelayCommand _CopyCommand;

        #endregion

        #region Paste Command

        public ICommand PasteCommand
        {
            get { return _PasteCommand ?? (_PasteCommand = new RelayCommand(Paste, CanPaste)); }
        }

        bool CanPaste()
        {
            return SelectItem?.PasteCommand.CanExecute(null) ?? false;
        }
        void Paste()
        {
            SelectItem?.PasteCommand.Execute(null);
        }
        RelayCommand _PasteCommand;

        #endregion
        #endregion
    }
}
