/*
 * Runs a step-table grid whose cells are edited through combo boxes and a RomSizeIntegerUpDown, by
 * keyboard or by mouse. Each editor reports itself through OnInitialized, which remembers the
 * active combo box or up-down so that Space in Keyboard mode can focus it. Edits end in
 * OnCellEditEnding or ComboBoxOnDropDownClosed. Both take a CellEditEndingConfig snapshot of the
 * sentence combo and defer OnSpecialCellEditEnding to Background dispatcher priority. That method
 * runs SelectionChangedCommand, and runs AddStepCommand when the last row's section differs from
 * the cached _section. The keys list lets Shift+Up or Shift+Down on focus cycle a cell's option
 * value instead of editing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Command;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;

namespace Quaneno.QTone.Gui
{
    public abstract class NY2DataGrid : IDataGrid
    {
        
        /// <summary>
        /// Combo box of the most recent editor, kept in Keyboard mode only; Space on the grid moves
        /// focus to it while it is unfocused.
        /// </summary>
        private ComboBox _editComboBox;

        /// <summary>
        /// Combo box named "Sentence" from the latest editor; its Tag and selection feed
        /// CellEditEndingConfig, and it is cleared after a successful sentence commit.
        /// </summary>
        private ComboBox _sentenceComboBox;

        /// <summary>
        /// Up-down found inside a Grid editor, kept in Keyboard mode only; Space focuses the
        /// TextBox inside it.
        /// </summary>
        private RomSizeIntegerUpDown _editRomSizeIntegerUpDown;
        
        /// <summary>
        /// keyChang is true when the last key pressed in a combo box was Enter. changValue decides
        /// in ComboBoxOnDropDownClosed whether to skip the simulated left click and reuse the
        /// config captured before CancelEdit.
        /// </summary>
        private bool keyChang = false,changValue = false;
        
        /// <summary>
        /// Keys currently held, added on key down without duplicates and removed on key up;
        /// DataGridGotFocus reads it to detect Shift together with Up or Down.
        /// </summary>
        protected readonly List<Key> keys = new List<Key>();

        /// <summary>
        /// Section of the table's last row when it was last checked; a commit that finds a
        /// different last-row section runs AddStepCommand and refreshes this value.
        /// </summary>
        protected NY2Section _section;

        protected NY2DataGrid()
        {
            // Whenever the item collection changes, the cached section is reset to the last row's
            // section; with one row or none it becomes null.
            var collectionView = CollectionViewSource.GetDefaultView(Items);
            if (collectionView == null) return;
            collectionView.CollectionChanged += (sender, args) =>
                                                    {
                                                        NY2StepTable ny2DataModel = ItemsSource as NY2StepTable;
                                                        if (ny2DataModel == null) return;
                                                        _section = ny2DataModel.Count > 1 ? ny2DataModel[ny2DataModel.Count - 1].Section.Value : null;
                                                    };
        }

        protected abstract void OnPreviewKeyChange(bool up_down, object sender, RoutedEventArgs e);

        protected void SelectorOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try {ComboBoxChanged(sender, e);} catch{}
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Skipped below 2.5 so the computed height never goes negative.
            if (ActualHeight >= 2.5)
            {
                // Header and rows share one height: the height minus a 2.5 margin, divided by
                // RowCounter and rounded to three decimals; ActualHeight 202.5 with RowCounter 8
                // gives 25.
                ColumnHeaderHeight = Math.Round((ActualHeight - 2.5) / RowCounter, 3);
                RowHeight = Math.Round((ActualHeight - 2.5) / RowCounter, 3);
            }
            base.OnRender(drawingContext);
        }

        /// <summary>
        /// In non-keyboard modes the drop-down closes as soon as a selection replaces an earlier
        /// one; the first selection, with no removed items, leaves it open. Any exception,
        /// including a DataContext that is not a ViewModel, is swallowed.
        /// </summary>
        protected void ComboBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var viewModel = (ViewModel)DataContext;
                if (viewModel != null && viewModel.SettingViewModel.ActionMode.Value != ActionModeType.Keyboard && e.RemovedItems.Count != 0) ((ComboBox)sender).IsDropDownOpen = false;
            }
            catch { }
        }

        /// <summary>
        /// Called by each new editor. All three editor references are cleared first, so only the
        /// editor initialized last is remembered.
        /// </summary>
        protected void OnInitialized(object sender, EventArgs e)
        {
            _editComboBox = null;
            _sentenceComboBox = null;
            _editRomSizeIntegerUpDown = null;
            ViewModel viewModel = (ViewModel)DataContext;
            // Exact type match: a control derived from Grid takes the combo-box branch instead.
            if (sender.GetType() == typeof(Grid))
            {
                Grid parent = sender as Grid;
                if (parent != null && viewModel != null)
                {
                   RomSizeIntegerUpDown romSizeIntegerUpDown = DependencyFactory.GetFirstChildOfTypes<RomSizeIntegerUpDown>(parent);
                   if (romSizeIntegerUpDown != null && viewModel.SettingViewModel.ActionMode.Value == ActionModeType.Keyboard)
                   {
                       _editRomSizeIntegerUpDown = romSizeIntegerUpDown;
                   }
                }
            }
            else
            {
                // A new combo box starts with changValue set, so closing it reuses the snapshot
                // taken before CancelEdit and sends no simulated click, unless a mouse-over change
                // clears the flag.
                changValue = true;
                ComboBox comboBox = sender as ComboBox;
                if (comboBox != null && viewModel != null)
                {
                    if (viewModel.SettingViewModel.ActionMode.Value != ActionModeType.Keyboard)
                    {
                        // Mouse modes open the list at once and forget any earlier Enter press.
                        comboBox.IsDropDownOpen = true; 
                        keyChang = false;
                    }
                    else
                    {
                        _editComboBox = comboBox;
                    }
                    // The sentence combo is recorded in every mode, because the commit logic reads
                    // it whatever the input method.
                    if (comboBox.Name == "Sentence") _sentenceComboBox = comboBox;
                }
            }
        }

        /// <summary>
        /// Records the key, then in Keyboard mode turns Space into focusing the remembered editor;
        /// OnInitialized sets at most one of the two editor references.
        /// </summary>
        protected sealed override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (!keys.Contains(e.Key)) keys.Add(e.Key);
            ViewModel viewModel = (ViewModel)DataContext;
            if (e.Key == Key.Space && _editComboBox != null && !_editComboBox.IsFocused && viewModel != null && viewModel.SettingViewModel.ActionMode.Value == ActionModeType.Keyboard)
            {
                _editComboBox.Focus();
            }
            if (e.Key == Key.Space && _editRomSizeIntegerUpDown != null && !_editRomSizeIntegerUpDown.IsFocused && viewModel != null && viewModel.SettingViewModel.ActionMode.Value == ActionModeType.Keyboard )
            {
                var textBox = DependencyFactory.GetFirstChildOfTypes<TextBox>(_editRomSizeIntegerUpDown);
                if (textBox != null && !textBox.IsFocused)
                {
                    // The first text change after this focus is trimmed of surrounding whitespace.
                    textBox.TextChanged += TextBoxTextChanged;
                    textBox.Focus();
                }
            }
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);
            if (keys.Contains(e.Key)) keys.Remove(e.Key);
        }

        private static void TextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            var send = (TextBox)sender;
            // Detaching before setting Text stops the assignment from triggering this handler
            // again; " 12" becomes "12".
            send.TextChanged -= TextBoxTextChanged;
            send.Text = send.Text.Trim();
        }

        /// <summary>
        /// The sentence snapshot is captured before CancelEdit, then a commit is queued at
        /// Background priority. When changValue is false, a left click is simulated and the
        /// snapshot is rebuilt when the queued call runs; otherwise the earlier snapshot is used.
        /// MuteLength is 0 for grids that are not IMuteDataGrid.
        /// </summary>
        protected void ComboBoxOnDropDownClosed(object sender, EventArgs e)
        {
            CellEditEndingConfig cellEditEndingConfig = new CellEditEndingConfig(_sentenceComboBox,(this as IMuteDataGrid)?.MuteLength ?? 0);
            CancelEdit();
            if (!changValue) VirtualMouse.LeftClick();
            Dispatcher.BeginInvoke(new System.Action(delegate { OnSpecialCellEditEnding(DataGridEditAction.Commit, !changValue ? new CellEditEndingConfig(_sentenceComboBox, (this as IMuteDataGrid)?.MuteLength??0) : cellEditEndingConfig); }), DispatcherPriority.Background);
        }

        /// <summary>
        /// The snapshot is taken before the base call, and the follow-up is queued at Background
        /// priority so it runs after the grid's own handling of the same edit.
        /// </summary>
        protected sealed override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
        {
            CellEditEndingConfig cellEditEndingConfig = new CellEditEndingConfig(_sentenceComboBox, (this as IMuteDataGrid)?.MuteLength ?? 0);
            base.OnCellEditEnding(e);
            Dispatcher.BeginInvoke(new System.Action(delegate { OnSpecialCellEditEnding(e.EditAction, cellEditEndingConfig); }), DispatcherPriority.Background);
        }

        /// <summary>
        /// A commit makes two independent checks. First, a changed sentence number issues
        /// SelectionChangedCommand with the combo Tag objects. Then a last row whose section
        /// differs from _section triggers AddStepCommand. Cancel actions do nothing; a null or
        /// empty table stops before the second check.
        /// </summary>
        protected virtual void OnSpecialCellEditEnding(DataGridEditAction editAction,object config)
        {
            CellEditEndingConfig cellEditEndingConfig = config as CellEditEndingConfig;
            if (editAction == DataGridEditAction.Commit && cellEditEndingConfig != null && cellEditEndingConfig.Success)
            {
                if (cellEditEndingConfig.OldValue != cellEditEndingConfig.NewValue) new SelectionChangedCommand(cellEditEndingConfig.OldValue, cellEditEndingConfig.NewValue).Execute(cellEditEndingConfig.Objects);
                _sentenceComboBox = null;
            }
            if (editAction == DataGridEditAction.Commit)
            {
                NY2StepTable ny2StepTable = ItemsSource as NY2StepTable;
                // With _section null and a non-null last-row section, AddStepCommand runs and
                // _section is then read again from the table as the command left it.
                if (ny2StepTable == null || ny2StepTable.Count <= 0 || _section == ny2StepTable[ny2StepTable.Count - 1].Section.Value) return;
                new AddStepCommand(DataContext as ViewModel).Execute(this);
                _section = ny2StepTable[ny2StepTable.Count - 1].Section.Value;
            }
        }

        /// <summary>
        /// Snapshot of a sentence selection. Success is set only when the Tag is a three-element
        /// array whose first item is an NY2Step and the selected item has the SelectedValuePath
        /// property; otherwise OldValue and NewValue stay 0.
        /// </summary>
        internal class CellEditEndingConfig
        {
            internal CellEditEndingConfig(ComboBox comboBox, int muteLength)
            {
                MuteLength = muteLength;
                Objects = comboBox?.Tag as object[];
                if (Objects == null || Objects.Length != 3) return;
                NY2Step tag = Objects[0] as NY2Step;
                if (comboBox == null || tag == null || comboBox.SelectionBoxItem == null || comboBox.SelectedValuePath == null) return;
                // OldValue is SentenceNO plus one, so SentenceNO 2 gives 3; a selected value of 3
                // then matches and no SelectionChangedCommand runs.
                OldValue = tag.SentenceNO + 1;
                PropertyInfo propertyInfo = comboBox.SelectionBoxItem.GetType().GetProperty(comboBox.SelectedValuePath);
                if (propertyInfo == null) return;
                // The property value must be a boxed int; any other type makes this unboxing cast
                // throw.
                NewValue = (int)propertyInfo.GetValue(comboBox.SelectionBoxItem, null);
                Success = true;
            }

            internal object[] Objects { get; }

            internal int NewValue { get; }

            internal int OldValue { get; }

            internal bool Success { get; }

            internal int MuteLength { get; }
        }

        /// <summary>
        /// Keeps the drop-down open exactly while the combo box is visible.
        /// </summary>
        protected void ComboBoxOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox != null) comboBox.IsDropDownOpen = comboBox.IsVisible;
        }

        protected void ComboBoxOnIsMouseDirectlyOverChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // changValue becomes true after an Enter keypress, or when the pointer leaves a combo
            // box whose list is open; otherwise it is false, and closing the drop-down then
            // simulates a click.
            changValue = keyChang || (!(bool)e.NewValue && ((ComboBox)sender).IsDropDownOpen);
        }

        protected void ComboBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Every key overwrites keyChang, so Enter counts only while it is the most recent key.
            keyChang = e.Key == Key.Enter;
            ViewModel viewModel = (ViewModel)DataContext;
            ComboBox deletePanel = sender as ComboBox;
            // Space opens the list in Keyboard mode.
            if (e.Key == Key.Space && deletePanel != null && viewModel != null && viewModel.SettingViewModel.ActionMode.Value == ActionModeType.Keyboard) deletePanel.IsDropDownOpen = true;
        }

        /// <summary>
        /// Shift with Down cycles forward and Shift with Up cycles backward through
        /// OnPreviewKeyChange; Down is tested first, so holding both acts as Down. Otherwise a
        /// focused cell refreshes _section and enters edit mode unless its column has no header.
        /// </summary>
        protected virtual void DataGridGotFocus(object sender, RoutedEventArgs e)
        {
            if (keys.Contains(Key.LeftShift) || keys.Contains(Key.RightShift))
            {
                if (keys.Contains(Key.Down))
                {
                    OnPreviewKeyChange(false, sender, e);
                    return;
                }
            }
            if (keys.Contains(Key.LeftShift) || keys.Contains(Key.RightShift))
            {
                if (keys.Contains(Key.Up))
                {
                    OnPreviewKeyChange(true, sender, e);
                    return;
                }
            }

            DataGridCell selectedCell = e.OriginalSource as DataGridCell;
            if (selectedCell == null) return;
            NY2StepTable ny2DataModel = ItemsSource as NY2StepTable;
            // An ItemsSource that is not a step table leaves _section null.
            _section = ny2DataModel?[ny2DataModel.Count - 1].Section.Value;
            if(selectedCell.Column.Header!=null) BeginEdit(e);
            else CancelEdit();
        }

        /// <summary>
        /// Cancels any edit, reads the ColumnType from the focused cell's header and moves the
        /// first selected step's option by one entry. PlaySpeed and EnvelopeLength use their own
        /// lists; other columns use the output signal of the pin mapped under type in
        /// SentenceColumn. Disabled options and unmapped columns are left unchanged.
        /// </summary>
        protected void OnPreviewKeyChange(bool up_down, object sender, RoutedEventArgs e,PinType type)
        {
            CancelEdit();
            DataGrid dataGrid = (DataGrid)sender;
            ViewModel viewModel = (ViewModel)dataGrid.DataContext;
            object header = ((DataGridCell)(e.OriginalSource)).Column.Header;
            if (viewModel == null || header == null) return;
            ColumnType column = (ColumnType)header;
            switch (column)
            {
                case ColumnType.PlaySpeed:
                    {
                        var ny2Step = dataGrid.SelectedCells[0].Item as NY2Step;
                        if (ny2Step == null || !ny2Step.PlaySpeed.Enabled) return;
                        // Up picks the entry before the current one by walking a copy backwards;
                        // the first entry has no predecessor, so it stays. With entries A, B, C
                        // and current B, Up gives A.
                        if (up_down)
                        {
                            KeyValuePair<PlaySpeed, BaseOption<PlaySpeed>>[] outputSignalTypeObservableDictionaries = new KeyValuePair<PlaySpeed, BaseOption<PlaySpeed>>[ny2Step.PlaySpeed.List.Count];
                            ny2Step.PlaySpeed.List.CopyTo(outputSignalTypeObservableDictionaries, 0);
                            bool flage = false;
                            for (int i = outputSignalTypeObservableDictionaries.Length - 1; i >= 0; i--)
                            {
                                if (flage)
                                {
                                    ny2Step.PlaySpeed.Value = outputSignalTypeObservableDictionaries[i].Key;
                                    return;
                                }
                                if (outputSignalTypeObservableDictionaries[i].Key == ny2Step.PlaySpeed.Value)
                                {
                                    flage = true;
                                }
                            }
                            return;
                        }
                        // Down picks the entry after the current one: with A, B, C and current B
                        // it gives C, while C stays C; a value not in the list is left unchanged.
                        bool foundCurrent = false;
                        foreach (KeyValuePair<PlaySpeed, BaseOption<PlaySpeed>> observableDictionary in ny2Step.PlaySpeed.List)
                        {
                            if (foundCurrent)
                            {
                                ny2Step.PlaySpeed.Value = observableDictionary.Key;
                                return;
                            }
                            if (observableDictionary.Key == ny2Step.PlaySpeed.Value)
                            {
                                foundCurrent = true;
                            }
                        }
                    };
                    break;
                case ColumnType.EnvelopeLength:
                    {
                        NY2Step ny2Step = dataGrid.SelectedCells[0].Item as NY2Step;
                        if (ny2Step == null || !ny2Step.EnvelopeLength.Enabled) return;
                        if (up_down)
                        {
                            KeyValuePair<EnvelopeLengthType, BaseOption<EnvelopeLengthType>>[] outputSignalTypeObservableDictionaries = new KeyValuePair<EnvelopeLengthType, BaseOption<EnvelopeLengthType>>[ny2Step.EnvelopeLength.List.Count];
                            ny2Step.EnvelopeLength.List.CopyTo(outputSignalTypeObservableDictionaries, 0);
                            bool flage = false;
                            for (int i = outputSignalTypeObservableDictionaries.Length - 1; i >= 0; i--)
                            {
                                if (flage)
                                {
                                    ny2Step.EnvelopeLength.Value = outputSignalTypeObservableDictionaries[i].Key;
                                    return;
                                }
                                if (outputSignalTypeObservableDictionaries[i].Key == ny2Step.EnvelopeLength.Value)
                                {
                                    flage = true;
                                }
                            }
                            return;
                        }
                        bool foundCurrent = false;
                        foreach (KeyValuePair<EnvelopeLengthType, BaseOption<EnvelopeLengthType>> observableDictionary in ny2Step.EnvelopeLength.List)
                        {
                            if (foundCurrent)
                            {
                                ny2Step.EnvelopeLength.Value = observableDictionary.Key;
                                return;
                            }
                            if (observableDictionary.Key == ny2Step.EnvelopeLength.Value)
                            {
                                foundCurrent = true;
                            }
                        }
                    };
                    break;
                default:
                {
                    // Only columns mapped to a pin type for this panel's type are cycled.
                    if (!viewModel.SentenceColumn[type].ContainsKey(column) ||
                            !viewModel.SentenceColumn[type][column].PinType.HasValue) return;
                    PinType pinType = viewModel.SentenceColumn[type][column].PinType.Value;
                    NY2Step ny2Step = dataGrid.SelectedCells[0].Item as NY2Step;
                    if (ny2Step == null || !ny2Step.OutputSignal[pinType].Enabled) return;
                    // Same previous/next walk as the PlaySpeed case, applied to the mapped pin's
                    // output signal.
                    if (up_down)
                    {
                        var outputSignalTypeObservableDictionaries = new KeyValuePair<StepOutputSignalType, BaseOption<StepOutputSignalType>>[ny2Step.OutputSignal[pinType].List.Count];
                        ny2Step.OutputSignal[pinType].List.CopyTo(outputSignalTypeObservableDictionaries, 0);
                        bool flage = false;
                        for (int i = outputSignalTypeObservableDictionaries.Length - 1; i >= 0; i--)
                        {
                            if (flage)
                            {
                                ny2Step.OutputSignal[pinType].Value = outputSignalTypeObservableDictionaries[i].Key;
                                return;
                            }
                            if (outputSignalTypeObservableDictionaries[i].Key == ny2Step.OutputSignal[pinType].Value)
                            {
                                flage = true;
                            }
                        }
                        return;
                    }
                    {
                        bool foundCurrent = false;
                        foreach (KeyValuePair<StepOutputSignalType, BaseOption<StepOutputSignalType>> observableDictionary in ny2Step.OutputSignal[pinType].List)
                        {
                            if (foundCurrent)
                            {
                                ny2Step.OutputSignal[pinType].Value = observableDictionary.Key;
                                return;
                            }
                            if (observableDictionary.Key == ny2Step.OutputSignal[pinType].Value)
                            {
                                foundCurrent = true;
                            }
                        }
                    }
                }
                    break;
            }
        }

        /// <summary>
        /// Acts when focus arrives from outside any row, or moves between rows of two different
        /// grids. This grid's current cell then moves to the new row, at the column
        /// FocusColumnChange chooses, and in non-keyboard modes the receiving grid's edit is
        /// cancelled. Focus leaving a ComboBox, or a first focus with no old element, is left
        /// alone.
        /// </summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            DataGridCell oldCell = e.OldFocus as DataGridCell;
            DataGridCell newCell = e.NewFocus as DataGridCell;
            DependencyObject dependencyObject = oldCell == null ? null : VisualTreeHelper.GetParent(oldCell);
            // Exact type test: walks up the parents until a DataGridRow itself is found, or
            // reaches null at the top.
            while (dependencyObject != null && dependencyObject.GetType() != typeof(DataGridRow))
            {
                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            }
            DataGridRow oldRow = dependencyObject as DataGridRow;
            DataGrid oldGood = null;
            if (oldRow != null)
            {
                // DataGridOwner is a non-public DataGridRow property, read by reflection; if it is
                // not found, the owner stays null and the cross-grid test fails.
                PropertyInfo propertyInfo = oldRow.GetType().GetProperty("DataGridOwner",BindingFlags.Instance | BindingFlags.NonPublic);
                object result = propertyInfo?.GetValue(oldRow,null);
                oldGood = result as DataGrid;
            }

            dependencyObject = newCell == null ? null : VisualTreeHelper.GetParent(newCell);
            while (dependencyObject != null && dependencyObject.GetType() != typeof(DataGridRow))
            {
                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            }
            DataGridRow newRow = dependencyObject as DataGridRow;
            DataGrid newGood = null;
            if (newRow != null)
            {
                PropertyInfo propertyInfo = newRow.GetType().GetProperty("DataGridOwner", BindingFlags.Instance | BindingFlags.NonPublic);
                object result = propertyInfo?.GetValue(newRow, null);
                newGood = result as DataGrid;
            }

            if (e.OldFocus != null)
            {
                if (oldRow == null || (newRow != null && oldGood != null && newGood != null && !Equals(oldGood, newGood)))
                {
                    ViewModel viewModel = null;
                    if (newGood != null)
                    {
                        viewModel = newGood.DataContext as ViewModel;
                    }

                    if (e.OldFocus is ComboBox ) return;
                    if (newRow != null && viewModel != null)
                    {
                        // A cell without a column falls back to display index 1.
                        int index = newCell.Column?.DisplayIndex ?? 1;
                        index = FocusColumnChange(viewModel, index);
                        GuiFactory.ChangeDataGridCurrentCell(this, newRow.GetIndex(), index);
                        if (viewModel.SettingViewModel.ActionMode.Value != ActionModeType.Keyboard) newGood.CancelEdit();
                    }
                }
            }
        }

        /// <summary>
        /// Hook for changing the target column index; the default keeps the focused cell's display
        /// index.
        /// </summary>
        protected virtual int FocusColumnChange(ViewModel viewModel, int column)
        {
            return column;
        }
    }
}
