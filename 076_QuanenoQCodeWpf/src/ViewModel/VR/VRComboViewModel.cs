/*
 * Drives an editor for a set of voice-recognition group combos, with one tab per ComboGroupModel.
 * Items holds the models and ItemSource holds a TabItem for each, added and removed in step so
 * that SelectedTabIndex indexes both. All combos share one path editor, whose renames and
 * double-clicks are applied to the grids, and one clipboard cell list. The editing commands
 * forward to whichever combo is selected. OK closes the hosting window only when every combo
 * passes validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.StateEditor;
using Quaneno.QCode.Wpf.ViewModel.MarkState.Grid;
using System.Collections.ObjectModel;
using Quaneno.QCode.Wpf.View.VR;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Windows;

namespace Quaneno.QCode.Wpf.ViewModel.VR
{
    class VRComboViewModel : ViewModelBase
    {
        /// <summary>
        /// Passed to every combo grid, so cells copied in one tab can be pasted into another.
        /// </summary>
        IList<CopyCell> CopyCells { get; } = new List<CopyCell>();

        /// <summary>
        /// Event handlers are attached before Initialize, and Initialize needs DataBase and
        /// VTGroup, so these assignments must come first. Initialize selects the last tab, and the
        /// check below then moves the selection to the first tab whenever any combo exists.
        /// </summary>
        public VRComboViewModel(VRDataBase vrDataBase, VoiceTagGroup group, IList<VRComboItem> combos)
        {
            PathModel = new PathEditorViewModel()
            {
                DefaultName = "VR",
                ReservePathes = new List<string> { "X", "PowerOn", "VRGC_Timeout" }
            };

            PathModel.OnPathChanged += PathModel_OnPathChanged;
            PathModel.OnPathDoubleClick += PathModel_OnPathDoubleClick;

            DataBase = vrDataBase;
            VTGroup = group;

            Initialize(combos);

            if (Items.Count > 0)
            {
                SelectedTabIndex = 0;
            }
        }

        public VRDataBase DataBase { get; }
        public VoiceTagGroup VTGroup { get; }

        /// <summary>
        /// Builds nothing unless the database reports itself legal. Each stored combo's group
        /// numbers are resolved, and missing positions become VRGroup.Null; the combo's states are
        /// then added as grid rows after its columns exist.
        /// </summary>
        private void Initialize(IList<VRComboItem> combos)
        {
            if (DataBase.IsLegal)
            {
                foreach (var vItem in combos)
                {
                    VRGroup group1 = vItem.Groups.Count > 0 ? GetVRGroup(vItem.Groups[0]) : VRGroup.Null;
                    VRGroup group2 = vItem.Groups.Count > 1 ? GetVRGroup(vItem.Groups[1]) : VRGroup.Null;
                    VRGroup group3 = vItem.Groups.Count > 2 ? GetVRGroup(vItem.Groups[2]) : VRGroup.Null;

                    var combo = AddCombo(vItem.Key, group1, group2, group3);

                    foreach (var s in vItem.States)
                    {
                        combo.AddRow(s);
                    }
                }

                SelectedTabIndex = ItemSource.Count - 1;

            }
        }

        ObservableCollection<ComboGroupModel> _items = new ObservableCollection<ComboGroupModel>();
        public ObservableCollection<ComboGroupModel> Items
        {
            get
            {
                return _items;
            }
            set
            {
                if (_items != value)
                {
                    _items = value;
                    RaisePropertyChanged(nameof(Items));
                }
            }
        }


        ObservableCollection<TabItem> _itemSource = new ObservableCollection<TabItem>();
        public ObservableCollection<TabItem> ItemSource
        {
            get
            {
                return _itemSource;
            }
            set
            {
                if (_itemSource != value)
                {
                    _itemSource = value;
                    RaisePropertyChanged(nameof(ItemSource));
                }
            }
        }

        public IPathEditor PathModel { get; }

        int _selectedTabIndex = -1;
        public int SelectedTabIndex
        {
            get
            {
                return _selectedTabIndex;
            }
            set
            {
                if (_selectedTabIndex != value)
                {
                    _selectedTabIndex = value;
                    RaisePropertyChanged(nameof(SelectedTabIndex));
                }
            }
        }

        /// <summary>
        /// Returns null for an index outside Items, which includes the initial -1 and the state
        /// after the last tab is deleted.
        /// </summary>
        public ComboGroupModel SelectedItem
        {
            get
            {
                return SelectedTabIndex >= 0 && SelectedTabIndex < Items.Count ? Items[SelectedTabIndex] : null;
            }
        }

        /// <summary>
        /// Write-only inputs that convert a path collection and place it on one display layer of
        /// the path editor.
        /// </summary>
        public PathCollection Pathes
        {
            set
            {
                PathModel.Foreground = PathModel.CreateQCPath(value);
            }
        }
        public PathCollection Background1s
        {
            set
            {
                PathModel.Background1 = PathModel.CreateQCPath(value);
            }
        }
        public PathCollection Background2s
        {
            set
            {
                PathModel.Background2 = PathModel.CreateQCPath(value);
            }
        }
        public PathCollection Background3s
        {
            set
            {
                PathModel.Background3 = PathModel.CreateQCPath(value);
            }
        }


        int _timeout = 5000;
        public int Timeout
        {
            get
            {
                return _timeout;
            }
            set
            {
                if (_timeout != value)
                {
                    _timeout = value;
                    RaisePropertyChanged(nameof(Timeout));
                }
            }
        }

        bool _Extend = true;
        public bool Extend
        {
            get
            {
                return _Extend;
            }
            set
            {
                if (_Extend != value)
                {
                    _Extend = value;
                    RaisePropertyChanged(nameof(Extend));
                }
            }
        }

        /// <summary>
        /// Group numbers are 1-based, with -1 meaning the voice-tag group. For example, 3 maps to
        /// DataBase.Groups[2] when at least three groups exist, and 0 or an out-of-range number
        /// gives VRGroup.Null.
        /// </summary>
        private VRGroup GetVRGroup(int value)
        {
            if (value == -1) { return VTGroup; }

            int index = value - 1;
            return index > -1 && index < DataBase.Groups.Count ? DataBase.Groups[index] : VRGroup.Null;
        }

        /// <summary>
        /// Every combo offers the database groups plus the voice-tag group when one is set. Its
        /// names come from the key; key 2 gives Label "VR_Group_Combo2" and both StateName and
        /// ComboName "VRGC2". The model is added to Items before its tab is added to ItemSource,
        /// which keeps the two collections at matching indexes.
        /// </summary>
        private ComboGroupModel AddCombo(int key, VRGroup group1, VRGroup group2, VRGroup group3)
        {
            List<VRGroup> groups = new List<VRGroup>(DataBase.Groups);

            if (VTGroup != null)
            {
                groups.Add(VTGroup);
            }

            ComboGroupModel combo = new ComboGroupModel(groups, key)
            {
                PathIndex = 0,
                Label = string.Format("VR_Group_Combo{0}", key),
                StateName = string.Format("VRGC{0}", key),
                TableDefaultPathName = "GC_VR",
                ComboName = string.Format("VRGC{0}", key),
                StateStartIndex = 0
            };

            combo.InitializeGroups(group1, group2, group3);

            combo.GridModel.CopyCells = CopyCells;

            Items.Add(combo);

            // Cells added in this combo's grid create a path of the same name on the foreground
            // layer.
            combo.OnPathAdd += (pathName) =>
            {
                PathModel.CreateQCPath(pathName, PathModel.Foreground);
            };

            ItemSource.Add(new TabItem()
            {
                Background = SystemColors.ControlLightLightBrush,
                Header = new TextBlock() { Text = combo.Label },
                Content = new ComboStateControl() { DataContext = combo }
            });

            return combo;
        }

        /// <summary>
        /// Writes the double-clicked path name into the selected combo's grid.
        /// </summary>
        private void PathModel_OnPathDoubleClick(string obj)
        {
            if (!string.IsNullOrEmpty(obj) && SelectedTabIndex >= 0)
            {
                Items[SelectedTabIndex].ModifyValue(obj);
            }
        }


        /// <summary>
        /// Renames matching cells in every combo, not just the selected one. A cell matches when
        /// its trimmed text matches the old name as the whole pattern, ignoring case.
        /// </summary>
        private void PathModel_OnPathChanged(string oldValue, string value)
        {
            foreach (var combo in Items)
            {
                foreach (var r in combo.GridModel.Items)
                {
                    if(Regex.IsMatch(r.Text.Trim(), "^" + oldValue + "$", RegexOptions.IgnoreCase))
                    {
                        r.Text = value;
                    }
                }
            }
        }

        RelayCommand _addMode;
        public ICommand AddModeCommand { get { return _addMode ?? (_addMode = new RelayCommand(AddMode, CanAddMode)); } }
        private bool CanAddMode()
        {
            return true;
        }
        /// <summary>
        /// A new combo starts with the first database group, then either the second database group
        /// or the voice-tag group when only one database group exists, and no third group. The new
        /// tab is then selected.
        /// </summary>
        private void AddMode()
        {
            VRGroup group2 = DataBase.Groups.Count > 1 ? DataBase.Groups[1] : VTGroup;
            AddCombo(GetKey(), DataBase.Groups[0], group2, VRGroup.Null);

            SelectedTabIndex = ItemSource.Count - 1;

        }

        /// <summary>
        /// Finds the smallest positive key not yet used; with keys 1, 2 and 4 in use it returns 3.
        /// </summary>
        private int GetKey()
        {
            int key = 1;
            while (Items.FirstOrDefault(o => o.Key == key) != null)
            {
                key++;
            }

            return key;
        }

        RelayCommand _deleteMode;
        public ICommand DeleteModeCommand { get { return _deleteMode ?? (_deleteMode = new RelayCommand(DeleteMode,
            () => { return Items.Count > 0 && SelectedItem != null; })); } }
        /// <summary>
        /// Removes the model and its tab at the same index, then pulls the selection back when it
        /// falls past the end. For example, deleting the third of three tabs moves the index from 2
        /// to 1, and deleting the only tab leaves -1.
        /// </summary>
        private void DeleteMode()
        {
            if (SelectedItem != null)
            {
                Items.Remove(SelectedItem);
                ItemSource.RemoveAt(SelectedTabIndex);

                if (SelectedTabIndex >= Items.Count) SelectedTabIndex = Items.Count - 1;
            }
        }




        RelayCommand _addState;
        /// <summary>
        /// Each of these editing commands acts on the selected combo's grid command and is disabled
        /// when no combo is selected.
        /// </summary>
        public ICommand AddStateCommand { get { return _addState ?? (_addState = new RelayCommand(() => { SelectedItem?.AddCommand.Execute(null); }, 
            () => { return SelectedItem?.AddCommand.CanExecute(null) ?? false; })); } }

        RelayCommand _RemoveState;
        public ICommand RemoveStateCommand { get { return _RemoveState ?? (_RemoveState = new RelayCommand(() => { SelectedItem?.RemoveCommand.Execute(null); },
            () => { return SelectedItem?.RemoveCommand.CanExecute(null) ?? false; })); } }


        ICommand _UndoCommand;
        public ICommand UndoCommand {
            get
            {
                return _UndoCommand ?? (_UndoCommand = new RelayCommand(()=> { SelectedItem?.UndoCommand.Execute(null); },
                    () => { return SelectedItem?.UndoCommand.CanExecute(null) ?? false; }));
            }
        }

        ICommand _RedoCommand;
        public ICommand RedoCommand
        {
            get
            {
                return _RedoCommand ?? (_RedoCommand = new RelayCommand(() => { SelectedItem?.RedoCommand.Execute(null); },
                    () => { return SelectedItem?.RedoCommand.CanExecute(null) ?? false; }));
            }
        }


        ICommand _CutCommand;
        public ICommand CutCommand
        {
            get
            {
                return _CutCommand ?? (_CutCommand = new RelayCommand(() => { SelectedItem?.CutCommand.Execute(null); },
                    () => { return SelectedItem?.CutCommand.CanExecute(null) ?? false; }));
            }
        }

        ICommand _CopyCommand;
        public ICommand CopyCommand
        {
            get
            {
                return _CopyCommand ?? (_CopyCommand = new RelayCommand(() => { SelectedItem?.CopyCommand.Execute(null); },
                    () => { return SelectedItem?.CutCommand.CanExecute(null) ?? false; }));
            }
        }

        ICommand _PasteCommand;
        public ICommand PasteCommand
        {
            get
            {
                return _PasteCommand ?? (_PasteCommand = new RelayCommand(() => { SelectedItem?.PasteCommand.Execute(null); },
                    () => { return SelectedItem?.PasteCommand.CanExecute(null) ?? false; }));
            }
        }


        ICommand _OKCommand;
        public ICommand OKCommand
        {
            get
            {
                // The command parameter must be the dialog window; setting DialogResult to true
                // closes it.
                return _OKCommand ?? (_OKCommand = new RelayCommand<Window>(w => { w.DialogResult = true; }, CanOK));
            }
        }

        /// <summary>
        /// Requires every combo to be valid; with no combos the dialog can still be confirmed.
        /// </summary>
        private bool CanOK(Window w)
        {
            foreach (var item in Items)
            {
                if (!item.Valid) return false;
            }

            return true;
        }

    }
}
