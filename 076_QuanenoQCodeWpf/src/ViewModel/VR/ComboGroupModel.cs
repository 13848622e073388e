/*
 * Holds one voice-recognition group combination for editing: up to three chosen VRGroup values
 * whose commands become the columns of an owned state grid, plus rows loaded from states. Changing
 * a group through its public setter records an undo entry, refreshes every dependent binding and
 * rebuilds the grid columns. Undo and redo replay only the matching ModifyGroup method. Validation
 * is exposed both as the Valid flag and through IDataErrorInfo, so bound selectors can show
 * per-field messages. Grid commands, preset names and data export are forwarded straight to
 * GridModel, and new grid cells are reported outward through OnPathAdd.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using System.ComponentModel;
using Quaneno.QCode.Wpf.ViewModel.MarkState.Grid;
using Quaneno.QCode.Wpf.ViewModel.MarkState.Grid.UndoRedo;

namespace Quaneno.QCode.Wpf.ViewModel.VR
{
    class ComboGroupModel : ViewModelBase, IDataErrorInfo
    {
        VRGroup _group1 = null;
        VRGroup _group2 = null;
        VRGroup _group3 = null;

        public int PathIndex { get; set; } = 1;
        public int MaxRowCount { get; set; } = 255;

        /// <summary>
        /// Groups is kept as given, while GroupsWithNull is a separate copy with VRGroup.Null in
        /// front, so the original list never gains the empty choice. The grid handler is attached
        /// here, on the GridViewModel created by the field initializer; a grid assigned later
        /// through the GridModel setter would not be wired.
        /// </summary>
        public ComboGroupModel(IList<VRGroup> groups, int key)
        {
            Groups = groups;
            Key = key;
            GroupsWithNull = new List<VRGroup>(groups);
            GroupsWithNull.Insert(0, VRGroup.Null);

            GridModel.OnAddCell += (cell) =>
            {
                OnPathAdd?.Invoke(cell.Text);
            };
        }

        /// <summary>
        /// Raised with the text of each cell the grid adds, so the owner can create a matching
        /// path.
        /// </summary>
        public event Action<string> OnPathAdd;
        public int Key { get; }


        string _label = string.Empty;
        public string Label
        {
            get
            {
                return _label;
            }
            set
            {
                if (_label != value)
                {
                    _label = value;
                    RaisePropertyChanged(nameof(Label));
                }
            }
        }


        string _comboName = string.Empty;
        public string ComboName
        {
            get
            {
                return _comboName;
            }
            set
            {
                if (_comboName != value)
                {
                    _comboName = value;
                    RaisePropertyChanged(nameof(ComboName));
                }
            }
        }

        public IList<VRGroup> Groups { get; }

        public IList<VRGroup> GroupsWithNull { get; }

        public VRGroup Group1
        {
            get
            {
                return _group1;
            }
            set
            {
                if (_group1 != value)
                {
                    // The undo entry captures the old and new values before the change and points
                    // at ModifyGroup1, so undo and redo go through the same update path as this
                    // setter.
                    UndoRedoCommand_GroupChange gc = new UndoRedoCommand_GroupChange() { Old = _group1, New = value, Method = ModifyGroup1 };
                    ModifyGroup1(value);
                    ReplaceColumn();
                    // The entry is pushed only after the columns are rebuilt, so the recorded
                    // change sits on the grid's own undo stack beside cell edits.
                    GridModel.CombinePush(gc);
                }
            }
        }

        /// <summary>
        /// All three group properties are re-raised, not just this one, because the IDataErrorInfo
        /// result for each group depends on the other two; otherwise a duplicate cleared here would
        /// leave a stale error on its sibling.
        /// </summary>
        public void ModifyGroup1(VRGroup value)
        {
            _group1 = value;
            RaisePropertyChanged(nameof(Group1));
            RaisePropertyChanged(nameof(Group2));
            RaisePropertyChanged(nameof(Group3));
            RaisePropertyChanged("Table1Header");
            RaisePropertyChanged(nameof(Valid));
        }

        public string Table1Header
        {
            get
            {
                return Group1 != null ? $"{Group1.Label} : {Group1.GroupName}" : string.Empty;
            }
        }


        public VRGroup Group2
        {
            get
            {
                return _group2;
            }
            set
            {
                if (_group2 != value)
                {
                    UndoRedoCommand_GroupChange gc = new UndoRedoCommand_GroupChange() { Old = _group2, New = value, Method = ModifyGroup2 };
                    ModifyGroup2(value);
                    ReplaceColumn();
                    GridModel.CombinePush(gc);
                }
            }
        }

        /// <summary>
        /// Same pattern as ModifyGroup1, for the second group and its header.
        /// </summary>
        private void ModifyGroup2(VRGroup value)
        {
            _group2 = value;
            RaisePropertyChanged(nameof(Group1));
            RaisePropertyChanged(nameof(Group2));
            RaisePropertyChanged(nameof(Group3));
            RaisePropertyChanged("Table2Header");
            RaisePropertyChanged(nameof(Valid));
        }

        public string Table2Header
        {
            get
            {
                return Group2 != null ? $"{Group2.Label} : {Group2.GroupName}" : string.Empty;
            }
        }

        public VRGroup Group3
        {
            get
            {
                return _group3;
            }
            set
            {
                if (_group3 != value)
                {
                    UndoRedoCommand_GroupChange gc = new UndoRedoCommand_GroupChange() { Old = _group3, New = value, Method = ModifyGroup3 };
                    ModifyGroup3(value);
                    ReplaceColumn();
                    GridModel.CombinePush(gc);
                }
            }
        }
        /// <summary>
        /// Same pattern as ModifyGroup1, for the third group and its header.
        /// </summary>
        private void ModifyGroup3(VRGroup value)
        {
            _group3 = value;
            RaisePropertyChanged(nameof(Group1));
            RaisePropertyChanged(nameof(Group2));
            RaisePropertyChanged(nameof(Group3));
            RaisePropertyChanged("Table3Header");
            RaisePropertyChanged(nameof(Valid));
        }

        public string Table3Header
        {
            get
            {
                return Group3 != null ? $"{Group3.Label} : {Group3.GroupName}" : string.Empty;
            }
        }


        GridViewModel _GridModel = new GridViewModel();
        public GridViewModel GridModel
        {
            get
            {
                return _GridModel;
            }
            set
            {
                if (_GridModel != value)
                {
                    _GridModel = value;
                    RaisePropertyChanged(nameof(GridModel));
                }
            }
        }

        /// <summary>
        /// Concatenates the commands of Group1, Group2 and Group3 in that order, so column order
        /// follows group order; for example, commands A,B in Group1 and C in Group2 give columns
        /// A,B,C. A null Group2 or Group3 adds nothing through the null-conditional checks, while
        /// Group1 is dereferenced directly.
        /// </summary>
        private void ReplaceColumn()
        {
            List<string> columns = new List<string>();

            if (Group1.Commands.Count > 0)
            {
                foreach (var c in Group1.Commands)
                {
                    columns.Add(c);
                }
            }

            if (Group2?.Commands.Count > 0)
            {
                foreach (var c in Group2.Commands)
                {
                    columns.Add(c);
                }
            }

            if (Group3?.Commands.Count > 0)
            {
                foreach (var c in Group3.Commands)
                {
                    columns.Add(c);
                }
            }

            GridModel.ReplaceColumns(columns);
        }
        /// <summary>
        /// Sets the groups for the first load: it writes the fields directly, so no undo entry is
        /// recorded and no property change is raised, and it calls AddColumns instead of
        /// ReplaceColumns. The column order is the same as in ReplaceColumn.
        /// </summary>
        public void InitializeGroups(VRGroup group1, VRGroup group2, VRGroup group3)
        {
            _group1 = group1;
            _group2 = group2;
            _group3 = group3;

            List<string> columns = new List<string>();

            if (Group1.Commands.Count > 0)
            {
                foreach (var c in Group1.Commands)
                {
                    columns.Add(c);
                }
            }

            if (Group2?.Commands.Count > 0)
            {
                foreach (var c in Group2.Commands)
                {
                    columns.Add(c);
                }
            }

            if (Group3?.Commands.Count > 0)
            {
                foreach (var c in Group3.Commands)
                {
                    columns.Add(c);
                }
            }

            GridModel.AddColumns(columns);
        }

        /// <summary>
        /// Adds one grid row from a state's name and its paths.
        /// </summary>
        public void AddRow(State<string> state)
        {
            GridModel.Add(state.Name, state.Pathes);
        }

        /// <summary>
        /// StateName and TableDefaultPathName hold no state of their own; they read and write the
        /// grid's preset values.
        /// </summary>
        public string StateName
        {
            get
            {
                return GridModel.PresetName;
            }
            set
            {
                GridModel.PresetName = value;
            }
        }

        public string TableDefaultPathName
        {
            get
            {

                return GridModel.PresetPath;
            }
            set
            {
                GridModel.PresetPath = value;
            }
        }

        public int StateStartIndex { get; set; }
        public void ModifyValue(string obj)
        {
            GridModel.ModifyValue(obj);
        }

        /// <summary>
        /// Group1 and Group2 must be set to a real group; Group3 may stay VRGroup.Null. All chosen
        /// groups must be distinct, so Null, Null, Null fails, A, B, Null passes, and A, B, A
        /// fails.
        /// </summary>
        public bool Valid
        {
            get
            {
                if (Group1 == VRGroup.Null) return false;
                if (Group2 == VRGroup.Null) return false;

                if (Group3 == VRGroup.Null)
                {
                    return Group1 != Group2;
                }
                else
                {
                    return Group1 != Group2 && Group1 != Group3 && Group2 != Group3;
                }
            }
        }

        /// <summary>
        /// Returns an error message for a bound group property, or an empty string when it is
        /// acceptable. Message 73 marks a required group left at Null, and message 74 marks a group
        /// chosen twice. Group3 at Null is never an error, and Group2 skips the comparison with a
        /// Null Group3 so that two Null values are not reported as duplicates. Any other property
        /// name throws ArgumentOutOfRangeException.
        /// </summary>
        public string this[string columnName] { get {
                switch (columnName)
                {
                    case "Group1":
                        if (Group1 == VRGroup.Null)
                        {
                            return MessageService.GetMessage(73);
                        }

                        if (Group1 == Group2 || Group1 == Group3) {
                            return MessageService.GetMessage(74);
                        }

                        return string.Empty;
                    case "Group2":
                        if (Group2 == VRGroup.Null)
                        {
                            return MessageService.GetMessage(73);
                        }

                        if (Group3 == VRGroup.Null)
                        {
                            return Group2 == Group1 ? MessageService.GetMessage(74) : string.Empty; 
                        }

                        if (Group2 == Group1|| Group2 == Group3) {
                            return MessageService.GetMessage(74);
                        }

                        return string.Empty;
                    case "Group3":
                        if (Group3 == VRGroup.Null)
                        {
                            return string.Empty;
                        }

                        if (Group3 == Group1 || Group3 == Group2 ) {
                            return MessageService.GetMessage(74);
                        }

                        return string.Empty;
                    default:
                        throw new ArgumentOutOfRangeException();
                } } }

        /// <summary>
        /// There is no object-level error; all reporting goes through the per-property indexer.
        /// </summary>
        public string Error { get
            {
                return string.Empty; 
            } 
        }

        public IList<RowData> GetData()
        {
            return GridModel.GetData();
        }

        /// <summary>
        /// These commands are the grid's own instances, so their enabled state and undo history
        /// belong to this combo's grid alone.
        /// </summary>
        public ICommand UndoCommand { get { return GridModel.UndoCommand; } }

        public ICommand RedoCommand { get { return GridModel.RedoCommand; } }

        public ICommand AddCommand { get { return GridModel.AddCommand; } }
        public ICommand RemoveCommand { get { return GridModel.RemoveCommand; } }
        public ICommand CutCommand { get { return GridModel.CutCommand; } }
        public ICommand CopyCommand { get { return GridModel.CopyCommand; } }
        public ICommand PasteCommand { get { return GridModel.PasteCommand; } }
    }

    /// <summary>
    /// Undo entry for a group selection. Redo applies New and Undo applies Old through the stored
    /// method, and a null Method makes both do nothing.
    /// </summary>
    class UndoRedoCommand_GroupChange : IUndoRedoCommand
    {
        public VRGroup Old { get; set; }
        public VRGroup New { get; set; }
        public Action<VRGroup> Method { get; set; }

        public void Redo()
        {
            Method?.Invoke(New);
        }

        public void Undo()
        {
            Method?.Invoke(Old);
        }

    }
}
