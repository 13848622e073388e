/*
 * Base behaviour for a WPF data grid whose ItemsSource is an NY3StepTable of NY3Step rows. It
 * sizes the header and rows to fill its height, handles combo-box cell editing in mouse and
 * keyboard action modes, and steps cell option values on Shift with Up or Down. OnInitialized and
 * the ComboBox handlers store the active editor controls and the changValue and keyChang flags.
 * When a dropdown closes or a cell edit ends, a CellEditEndingConfig snapshot is taken and
 * OnSpecialCellEditEnding runs later at Background priority. It then issues a
 * SelectionChangedCommand and, if the last row's section changed, an AddStepCommand.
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
using Quaneno.QSpeech.Command;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Factory;
using Quaneno.Util;
using DataGridCell = System.Windows.Controls.DataGridCell;
using TextBox = System.Windows.Controls.TextBox;

namespace Quaneno.QSpeech.Gui
{
    public abstract class NY3DataGrid : IDataGrid
    {
        /// <summary>
        /// Snapshot of the sentence combo box taken when an edit ends. Tag must be an object[] of
        /// exactly three entries with an NY3Step first; otherwise Success stays false and
        /// OnSpecialCellEditEnding ignores the snapshot.
        /// </summary>
        internal class CellEditEndingConfig
        {
            internal CellEditEndingConfig(ComboBox comboBox, int muteLength)
            {
                MuteLength = muteLength;
                Objects = comboBox?.Tag as object[];
                if (Objects == null || Objects.Length != 3)
                    return;
                var step = Objects[0] as NY3Step;
                if (comboBox == null || step == null || comboBox.SelectionBoxItem == null || comboBox.SelectedValuePath == null)
                    return;
                // OldValue is the step's SentenceNO plus one, e.g. SentenceNO 4 gives OldValue 5;
                // this is the value NewValue is compared against.
                OldValue               = step.SentenceNO + 1;
                // The selected item's value is read by reflection from the property named by
                // SelectedValuePath; if the item's type has no such property, the snapshot stays
                // unsuccessful.
                PropertyInfo __info__ = comboBox.SelectionBoxItem.GetType().GetProperty(comboBox.SelectedValuePath);
                if (__info__ == null)
                    return;
                // The property must hold an int, otherwise this unboxing cast throws before
                // Success is set.
                NewValue = (int)__info__.GetValue(comboBox.SelectionBoxItem, null);
                Success  = true;
            }

            internal object[] Objects  { get; }
            internal int      NewValue { get; }
            internal int      OldValue { get; }
            internal bool     Success  { get; }
            /// <summary>
            /// Passed through to OnSpecialCellEditEnding, whose base body does not read it.
            /// </summary>
            internal int      MuteLength { get; }
        }

        /// <summary>
        /// _editComboBox and _editRomSizeIntegerUpDown are only set in keyboard action mode; Space
        /// then moves focus into them.
        /// </summary>
        private ComboBox              _editComboBox;
        /// <summary>
        /// The combo box named Sentence, whose selection becomes the CellEditEndingConfig; it is
        /// cleared after a successful commit.
        /// </summary>
        private ComboBox              _sentenceComboBox;
        private RomSizeIntegerUpDown  _editRomSizeIntegerUpDown;
        /// <summary>
        /// keyChang is true when the last key seen by a cell combo box was Return; changValue
        /// decides whether closing the dropdown simulates a click and rebuilds the snapshot.
        /// </summary>
        private bool                  keyChang;
        private bool                  changValue;
        /// <summary>
        /// Section of the last step as last observed; OnSpecialCellEditEnding compares against it
        /// to detect that the final row was given a new section.
        /// </summary>
        protected NY3Section          _section;

        protected abstract void OnPreviewKeyChange(bool up_down, object sender, RoutedEventArgs e);

        /// <summary>
        /// Keys currently held, added on PreviewKeyDown and removed on PreviewKeyUp with no
        /// duplicates; DataGridGotFocus reads it to detect Shift with Up or Down.
        /// </summary>
        protected readonly List<Key> keys = new List<Key>();

        protected NY3DataGrid()
        {
            // Watches the default view of Items so _section follows the table whenever its
            // collection changes.
            var view = CollectionViewSource.GetDefaultView(Items);
            if (view == null)
                return;
            view.CollectionChanged += (sender, args) =>
                                      {
                                          if (ItemsSource is NY3StepTable __Step_Table__)
                                              _section = __Step_Table__.Count > 1 ? __Step_Table__[__Step_Table__.Count - 1].Section.Value : null;
                                      };
        }

        protected void SelectorOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ComboBoxChanged(sender, e);
            }
            catch (Exception)
            {
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Height minus a 2.5 margin is split evenly over RowCounter slots, the header taking
            // the same height as a row. For example, ActualHeight 302.5 with RowCounter 10 gives
            // 30 for both. Below 2.5 the previous heights are kept.
            if (ActualHeight >= 2.5)
            {
                ColumnHeaderHeight = Math.Round((ActualHeight - 2.5) / RowCounter, 3);
                RowHeight          = Math.Round((ActualHeight - 2.5) / RowCounter, 3);
            }
            base.OnRender(drawingContext);
        }

        /// <summary>
        /// Outside keyboard mode, a selection change that removed a previous item closes the
        /// dropdown at once; an initial selection with nothing removed leaves it open.
        /// </summary>
        protected void ComboBoxChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (DataContext is ViewModel __View__ && sender is ComboBox __Box__)
                    if (__View__.SettingViewModel.ActionMode.Value != ActionModeType.Keyboard)
                        if (e.RemovedItems.Count != 0)
                            __Box__.IsDropDownOpen = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handler for a cell editor being initialised, either a Grid host or a ComboBox. All three
        /// stored editors are cleared first, so each new editor replaces the previous one.
        /// </summary>
        protected void OnInitialized(object sender, EventArgs e)
        {
            _editComboBox           = null;
            _sentenceComboBox       = null;
            _editRomSizeIntegerUpDown = null;
            var view = DataContext as ViewModel;
            // Only an exact Grid qualifies; any other sender, including a class derived from Grid,
            // takes the else branch.
            if (sender.GetType() == typeof(Grid))
            {
                if (sender is Grid __Grid__)
                {
                    if (view != null)
                    {
                        var firstChildOfTypes = __Grid__.GetFirstChildOfTypes<RomSizeIntegerUpDown>();
                        if (firstChildOfTypes != null)
                            if (view.SettingViewModel.ActionMode.Value == ActionModeType.Keyboard)
                                _editRomSizeIntegerUpDown = firstChildOfTypes;
                    }
                }
            }
            else
            {
                // Set before the ComboBox check, so any non-Grid sender marks the value as
                // changed.
                changValue = true;
                if (sender is ComboBox __ComboBox)
                {
                    if (view != null)
                    {
                        if (view.SettingViewModel.ActionMode.Value != ActionModeType.Keyboard)
                        {
                            // In mouse mode the dropdown opens as soon as the editor appears, and
                            // the Return flag from an earlier edit is cleared.
                            if (__ComboBox.IsEnabled)
                                __ComboBox.IsDropDownOpen = true;
                            keyChang = false;
                        }
                        else
                            _editComboBox = __ComboBox;
                        // The Sentence combo box is remembered in both modes, but only when a
                        // ViewModel is the DataContext.
                        if (__ComboBox.Name == "Sentence")
                            _sentenceComboBox = __ComboBox;
                    }
                }
            }
        }

        /// <summary>
        /// Records every pressed key, then in keyboard mode lets Space move focus into whichever
        /// editor was stored.
        /// </summary>
        protected sealed override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (!keys.Contains(e.Key))
                keys.Add(e.Key);
            if (e.Key == Key.Space)
                if (DataContext is ViewModel __Model__)
                    if (__Model__.SettingViewModel.ActionMode.Value == ActionModeType.Keyboard)
                    {
                        if (_editComboBox != null && !_editComboBox.IsFocused)
                            _editComboBox.Focus();
                        if (_editRomSizeIntegerUpDown != null && !_editRomSizeIntegerUpDown.IsFocused)
                        {
                            var firstChildOfTypes = _editRomSizeIntegerUpDown.GetFirstChildOfTypes<TextBox>();
                            if (firstChildOfTypes != null)
                                if (!firstChildOfTypes.IsFocused)
                                {
                                    // The handler is attached just before focusing, so only the
                                    // first text change after focus arrives is trimmed.
                                    firstChildOfTypes.TextChanged += TextBoxTextChanged;
                                    firstChildOfTypes.Focus();
                                }
                        }
                    }
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);
            if (keys.Contains(e.Key))
                keys.Remove(e.Key);
        }

        /// <summary>
        /// Unsubscribes before writing Text, because setting Text raises TextChanged again and
        /// would otherwise re-enter this handler.
        /// </summary>
        private static void TextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            ((TextBox)sender).TextChanged -= TextBoxTextChanged;
            ((TextBox)sender).Text        =  ((TextBox)sender).Text.Trim();
        }

        /// <summary>
        /// The snapshot is taken before CancelEdit, so it holds the selection shown when the
        /// dropdown closed.
        /// </summary>
        protected void ComboBoxOnDropDownClosed(object sender, EventArgs e)
        {
            var config = new CellEditEndingConfig(_sentenceComboBox, (this as IMuteDataGrid)?.MuteLength ?? 0);
            CancelEdit();

            // When the value was not marked as changed, a simulated left click is sent, and the
            // deferred call builds a fresh snapshot so it sees the state after that click.
            if (!changValue)
                VirtualMouse.LeftClick();

            // Background priority runs the commit only after pending input, layout and render work
            // has been processed.
            Dispatcher.BeginInvoke(new System.Action(() =>
                                   {
                                       OnSpecialCellEditEnding(DataGridEditAction.Commit, !changValue ? new CellEditEndingConfig(_sentenceComboBox, (this as IMuteDataGrid)?.MuteLength ?? 0) : config);
                                   }), DispatcherPriority.Background);
        }

        /// <summary>
        /// Uses the same snapshot-then-defer pattern as ComboBoxOnDropDownClosed. The snapshot
        /// precedes base.OnCellEditEnding, and the deferred call keeps the grid's own EditAction.
        /// </summary>
        protected sealed override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
        {
            var config = new CellEditEndingConfig(_sentenceComboBox, (this as IMuteDataGrid)?.MuteLength ?? 0);
            base.OnCellEditEnding(e);
            Dispatcher.BeginInvoke(new System.Action(() =>
                                   {
                                       OnSpecialCellEditEnding(e.EditAction, config);
                                   }), DispatcherPriority.Background);
        }

        protected virtual void OnSpecialCellEditEnding(DataGridEditAction editAction, object config)
        {
            var __Config__ = config as CellEditEndingConfig;
            // Only commits act; a cancel skips both the selection command and the section check.
            if (editAction == DataGridEditAction.Commit)
                if (__Config__ != null && __Config__.Success)
                {
                    // SelectionChangedCommand runs only for a real change, e.g. OldValue 5 to
                    // NewValue 3, with the three Tag objects as its parameter; the stored combo
                    // box is cleared even when the values match.
                    if (__Config__.OldValue != __Config__.NewValue)
                        new SelectionChangedCommand(__Config__.OldValue, __Config__.NewValue).Execute(__Config__.Objects);
                    _sentenceComboBox = null;
                }
            // If the last row now has a section other than the recorded one, AddStepCommand runs
            // and _section is updated, so the same change triggers it only once.
            if (editAction == DataGridEditAction.Commit)
                if (ItemsSource is NY3StepTable __Step_Table__)
                    if (__Step_Table__.Count > 0 && _section != __Step_Table__[__Step_Table__.Count - 1].Section.Value)
                    {
                        new AddStepCommand(DataContext as ViewModel).Execute(this);
                        _section = __Step_Table__[__Step_Table__.Count - 1].Section.Value;
                    }
        }

        /// <summary>
        /// The dropdown tracks visibility: it opens when an enabled combo box appears and closes
        /// when it is hidden.
        /// </summary>
        protected void ComboBoxOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is ComboBox __Box__)
                if (__Box__.IsEnabled)
                    __Box__.IsDropDownOpen = __Box__.IsVisible;
        }

        protected void ComboBoxOnIsMouseDirectlyOverChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // && binds tighter than ||, so changValue is true after Return, or when the pointer
            // leaves while the dropdown is open. For example, keyChang false with the pointer
            // leaving a closed dropdown gives false.
            changValue = keyChang || !(bool)e.NewValue && ((ComboBox)sender).IsDropDownOpen;
        }

        protected void ComboBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Every key overwrites keyChang, so it stays true only while Return was the last key
            // pressed.
            keyChang = e.Key == Key.Return;
            if (e.Key == Key.Space)
                if (sender is ComboBox __Box__)
                    if (DataContext is ViewModel __Model__)
                        if (__Model__.SettingViewModel.ActionMode.Value == ActionModeType.Keyboard)
                            if (__Box__.IsEnabled)
                                __Box__.IsDropDownOpen = true;
        }

        /// <summary>
        /// Shift with Down calls the abstract OnPreviewKeyChange with false and Shift with Up calls
        /// it with true; if both arrows are held, both calls run, Down first.
        /// </summary>
        protected virtual void DataGridGotFocus(object sender, RoutedEventArgs e)
        {
            if (keys.Contains(Key.LeftShift) || keys.Contains(Key.RightShift))
                if (keys.Contains(Key.Down))
                    OnPreviewKeyChange(false, sender, e);
            if (keys.Contains(Key.LeftShift) || keys.Contains(Key.RightShift))
                if (keys.Contains(Key.Up))
                    OnPreviewKeyChange(true, sender, e);
            if (!(e.OriginalSource is DataGridCell __Cell__))
                return;
            var step_Table = ItemsSource as NY3StepTable;
            // Records the last row's section as the baseline for OnSpecialCellEditEnding; it
            // becomes null if ItemsSource is not an NY3StepTable.
            _section = step_Table?[step_Table.Count - 1].Section.Value;
            // Columns with a header enter edit mode on focus; header-less columns leave it.
            if (__Cell__.Column.Header != null)
                BeginEdit(e);
            else
                CancelEdit();
        }

        /// <summary>
        /// Steps the focused cell's value through its option list without wrapping. up_down true
        /// takes the entry before the current one and false the entry after; with no current
        /// section it takes the last or first entry. Assumes at least one selected cell.
        /// </summary>
        protected void OnPreviewKeyChange(bool up_down, object sender, RoutedEventArgs e, PinType type)
        {
            CancelEdit();
            var dataGrid = (DataGrid)sender;
            var model    = (ViewModel)dataGrid.DataContext;
            // DataContext must be a ViewModel or null and the header a ColumnType, since both are
            // cast; a null model or header ends the call.
            var header   = ((DataGridCell)e.OriginalSource).Column.Header;

            if (model == null || header == null)
                return;

            var columnType = (ColumnType)header;
            switch (columnType)
            {
                case ColumnType.Section:
                    // Voice and mute sections are merged through the converter into one ordered
                    // dictionary, whose values are the candidate sections.
                    var list = new SectionsEditToListConverter().Convert(new object[]
                                                                         {
                                                                             model.QSpeechProject.VoiceSection.Items,
                                                                             model.QSpeechProject.MuteSection.Items
                                                                         }, null, null, null) as ObservableDictionary<string, NY3Section>;
                    var item   = dataGrid.SelectedCells[0].Item as NY3Step;
                    if (list == null || item == null)
                        return;
                    var sections = list.Select(entry => entry.Value).ToList();
                    if (up_down)
                    {
                        // 하단이동
                        if (item.Section.Value == null)
                        {
                            // 단락 번호 없음
                            if (list.Count != 0)
                                item.Section.Value = sections[list.Count - 1];
                        }
                        else
                        {
                            var foundCurrent = false;
                            // Walking backwards, the entry reached after the current one is its
                            // predecessor. With A, B, C and current C, the loop sees C and then
                            // sets B; with current A nothing comes after it, so A stays.
                            for (var index = sections.Count - 1; index >= 0; index--)
                            {
                                // 다음 단락 할당
                                if (foundCurrent)
                                {
                                    item.Section.Value = sections[index];

                                    return;
                                }
                                // 선택되있는 단락 비교
                                if (sections[index].Equals(item.Section.Value))
                                    foundCurrent = true;
                            }
                        }
                    }
                    else
                    {
                        // 상단이동
                        if (item.Section.Value == null)
                        {
                            if (list.Count != 0)
                                item.Section.Value = sections[0];
                        }
                        else
                        {
                            var foundCurrent = false;
                            // The forward walk picks the successor: current A becomes B, and the
                            // last entry stays as it is.
                            foreach (var section in sections)
                            {
                                if (foundCurrent)
                                {
                                    item.Section.Value = section;

                                    return;
                                }
                                if (section.Equals(item.Section.Value))
                                    foundCurrent = true;
                            }
                        }
                    }
                    break;
                case ColumnType.Invert:
                    item = dataGrid.SelectedCells[0].Item as NY3Step;
                    if (item == null)
                        return;
                    // A disabled option is left unchanged.
                    if (!item.Invert.Enabled)
                        return;
                    if (up_down)
                    {
                        // 하단이동
                        var listOption = new KeyValuePair<StepInvertType, BaseOption<StepInvertType>>[item.Invert.List.Count];
                        item.Invert.List.CopyTo(listOption, 0);
                        var foundCurrent = false;
                        for (var index = listOption.Length - 1; index >= 0; index--)
                        {
                            // 다음 신호형태 할당
                            if (foundCurrent)
                            {
                                item.Invert.Value = listOption[index].Key;

                                return;
                            }
                            // 선택되있는 신호형태 비교
                            if (listOption[index].Key == item.Invert.Value)
                                foundCurrent = true;
                        }
                    }
                    else
                    {
                        // 상단이동
                        var foundCurrent = false;
                        foreach (var listItem in item.Invert.List)
                        {
                            if (foundCurrent)
                            {
                                item.Invert.Value = listItem.Key;

                                return;
                            }
                            if (listItem.Key == item.Invert.Value)
                                foundCurrent = true;
                        }
                    }
                    break;
                case ColumnType.PlaySpeed:
                    item = dataGrid.SelectedCells[0].Item as NY3Step;
                    if (item == null)
                        return;
                    if (!item.PlaySpeed.Enabled)
                        return;
                    if (up_down)
                    {
                        // 하단이동
                        var listOption = new KeyValuePair<PlaySpeed, BaseOption<PlaySpeed>>[item.PlaySpeed.List.Count];
                        item.PlaySpeed.List.CopyTo(listOption, 0);
                        var foundCurrent = false;
                        for (var index = listOption.Length - 1; index >= 0; index--)
                        {
                            if (foundCurrent)
                            {
                                item.PlaySpeed.Value = listOption[index].Key;

                                return;
                            }
                            if (listOption[index].Key == item.PlaySpeed.Value)
                                foundCurrent = true;
                        }
                    }
                    else
                    {
                        // 상단이동
                        var foundCurrent = false;
                        foreach (var listItem in item.PlaySpeed.List)
                        {
                            if (foundCurrent)
                            {
                                item.PlaySpeed.Value = listItem.Key;

                                return;
                            }
                            if (listItem.Key == item.PlaySpeed.Value)
                                foundCurrent = true;
                        }
                    }
                    break;
                default:
                    // 확장신호
                    item = dataGrid.SelectedCells[0].Item as NY3Step;
                    if (item == null)
                        return;
                    // Any other column is an extension signal column. Its PinType, looked up under
                    // the given pin type, selects which output signal of the step is stepped; a
                    // column missing from SentenceColumn or without a PinType is ignored.
                    if (!model.SentenceColumn[type].ContainsKey(columnType))
                        return;
                    // 핀 타입 확인
                    if (!model.SentenceColumn[type][columnType].PinType.HasValue)
                        return;
                    var pinType = model.SentenceColumn[type][columnType].PinType.Value;
                    if (!item.OutputSignal[pinType].Enabled)
                        return;
                    if (up_down)
                    {
                        // 하단이동
                        var listOption = new KeyValuePair<StepOutputSignalType, BaseOption<StepOutputSignalType>>[item.OutputSignal[pinType].List.Count];
                        item.OutputSignal[pinType].List.CopyTo(listOption, 0);
                        var foundCurrent = false;
                        for (var index = listOption.Length - 1; index >= 0; index--)
                        {
                            // 다음 신호형태 할당
                            if (foundCurrent)
                            {
                                item.OutputSignal[pinType].Value = listOption[index].Key;

                                return;
                            }
                            // 선택되있는 신호형태 비교
                            if (listOption[index].Key == item.OutputSignal[pinType].Value)
                                foundCurrent = true;
                        }
                    }
                    else
                    {
                        // 상단이동
                        var foundCurrent = false;
                        foreach (var listItem in item.OutputSignal[pinType].List)
                        {
                            if (foundCurrent)
                            {
                                item.OutputSignal[pinType].Value = listItem.Key;

                                return;
                            }
                            if (listItem.Key == item.OutputSignal[pinType].Value)
                                foundCurrent = true;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Keeps the current cell in step when keyboard focus enters a row from outside any row, or
        /// from another grid.
        /// </summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);

            var oldCell  = e.OldFocus as DataGridCell;
            var newCell  = e.NewFocus as DataGridCell;

            // From each focused cell the visual tree is climbed to an exact DataGridRow, and the
            // row's owning grid is read by reflection from the non-public DataGridOwner property.
            DependencyObject parent = oldCell == null ? null : VisualTreeHelper.GetParent(oldCell);
            while (parent != null && parent.GetType() != typeof(DataGridRow))
                parent = VisualTreeHelper.GetParent(parent);
            var oldRow  = parent as DataGridRow;
            DataGrid oldGrid = null;
            if (oldRow != null)
                oldGrid = oldRow.GetType().GetProperty("DataGridOwner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(oldRow, null) as DataGrid;

            parent = newCell == null ? null : VisualTreeHelper.GetParent(newCell);
            while (parent != null && parent.GetType() != typeof(DataGridRow))
                parent = VisualTreeHelper.GetParent(parent);
            var newRow  = parent as DataGridRow;
            DataGrid newGrid = null;
            if (newRow != null)
                newGrid = newRow.GetType().GetProperty("DataGridOwner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(newRow, null) as DataGrid;

            if (e.OldFocus != null)
            {
                // Acts only when something held focus before, and either it was outside a row, or
                // the old and new focus are in two different grids.
                if (oldRow == null || (newRow != null && oldGrid != null && newGrid != null && !Equals(oldGrid, newGrid)))
                {
                    ViewModel __View__ = null;
                    if (newGrid != null)
                        __View__ = newGrid.DataContext as ViewModel;

                    // Focus leaving a ComboBox is left as it is.
                    if (e.OldFocus is ComboBox)
                        return;
                    if (newRow != null)
                        if (__View__ != null)
                        {
                            // newCell is non-null here because newRow was found from it; its
                            // column's DisplayIndex is used, falling back to 1 when the cell has
                            // no column.
                            var index = newCell.Column?.DisplayIndex ?? 1;
                            GuiFactory.ChangeDataGridCurrentCell(this, newRow.GetIndex(), index);

                            // Outside keyboard mode, the receiving grid's edit is cancelled so the
                            // cell is only selected.
                            if (__View__.SettingViewModel.ActionMode.Value != ActionModeType.Keyboard)
                                newGrid.CancelEdit();
                        }
                }
            }
        }
    }
}
