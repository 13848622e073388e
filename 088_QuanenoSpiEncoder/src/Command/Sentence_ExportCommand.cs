/*
 * Provides the WPF commands behind the step table grid. They export, add, insert and remove
 * sentences and steps, handle rows dropped onto the grid, and track sentence and section changes
 * made through combo boxes while a cell is edited. Most commands find the StepTableDataGrid in the
 * window during CanExecute, cache it, gather what Execute needs from the selection or the event
 * arguments, and treat any exception as "cannot execute". Most Execute methods push an action onto
 * the view model's UndoManager, which makes the change, and then often reselect the affected rows.
 * The focus, selection-changed and edit-ending commands share state through StepTableViewModel:
 * focus stores a step snapshot and a combo box, selection change stores a combo box with its
 * arguments, and edit ending compares the two, applies the change and pushes an undo entry when
 * the steps differ from the snapshot.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Windows;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
namespace Quaneno.SpiEncoder.Command
{
    #region Sentence_ExportCommand
    /// <summary>
    /// Menu command that writes the project's sentences to a file the user chooses in a save
    /// dialog.
    /// </summary>
    internal class Sentence_ExportCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid DataGrid { get; private set; }

        public Sentence_ExportCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Sentence_Export, true)
        { }

        protected override void Execute()
        {
            // Discards any cell edit still open in the grid before the export dialog is shown.
            // DataGrid stays null until CanExecute has found it.
            DataGrid?.CancelEdit();
            InvokeSaveFileDialog item = Settings.SentenceSaveFileDialog;
            item.Title = GuiFactory.GetXmlDataProviderString("ExportSentenceFile");
            // With no project path the directory is an empty string, and Directory.Exists returns
            // false for it, so InitialDirectory keeps whatever value it already had.
            string directory = string.IsNullOrEmpty(ViewModel.ProjectStatus.ProjectPath) ? string.Empty : Path.GetDirectoryName(ViewModel.ProjectStatus.ProjectPath);
            if (Directory.Exists(directory))
            {
                item.InitialDirectory = directory;
            }
            // Any dialog result other than OK, such as cancelling, ends the command with nothing
            // written.
            if (item.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            // A target whose access rules are protected is refused unless the user is an
            // administrator. The E000A message names the file, and nothing is exported.
            if (SystemInfo.AreAccessRulesProtected(item.InvokeDialog.FileName) && !SystemInfo.IsUserAdministrator)
            {
                MessageBoxFactory.MessageBoxShow(ErrorCode.E000A, item.InvokeDialog.FileName);
                return;
            }
            // The finish message appears only when ExportSentence reports success. A false result
            // ends the command without a message.
            if (ProjectFactory.ExportSentence(ViewModel, ViewModel.Project.Sentences, item.InvokeDialog.FileName))
            {
                MessageBoxFactory.MessageBoxShow(ErrorCode.ExportSentenceFinish);
            }
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window is null)
                {
                    return false;
                }
                // The grid is looked up once and cached. Later calls reuse it, and an exception
                // during the lookup disables the command instead of propagating.
                DataGrid ??= DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(Window);
                return DataGrid is not null;
            }
            catch
            { }
            return false;
        }
    }
    #endregion
    #region Sentence_AddCommand
    /// <summary>
    /// Menu command that adds a sentence through an undoable action and selects the resulting last
    /// row.
    /// </summary>
    internal class Sentence_AddCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid DataGrid { get; private set; }

        public Sentence_AddCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Sentence_Add, true)
        { }

        protected override void Execute()
        {
            // Pushing the action is what adds the sentence. The code then selects the last item in
            // the list, on the basis that the new step ends up there.
            ViewModel?.UndoManager.Push(new Sentence_AddAction(ViewModel));
            if (ViewModel?.Project is SpiEncoderProject project)
            {
                DataGrid?.SelectedItems.Clear();
                DataGrid?.SelectedItems.Add(project.Sentences.Items[project.Sentences.Items.Count - 1]);
            }
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window is null)
                {
                    return false;
                }
                DataGrid ??= DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(Window);
                if (DataGrid is null)
                {
                    return false;
                }
                // Both a step slot and a sentence slot must be free. With no project, the nullable
                // sums are null and the lifted <= yields false, which disables the command. For
                // example, 99 items with MaxStepCount 100 pass the step check, but 100 items fail
                // it.
                return (ViewModel?.Project?.Sentences.Items.Count + 1) <= ViewModel?.Project?.Sentences.Items.MaxStepCount
                    && (ViewModel?.Project?.Sentences.SentenceCount + 1) <= ViewModel?.Project?.Sentences.Items.MaxSentenceCount;
            }
            catch
            { }
            return false;
        }
    }
    #endregion
    #region Sentence_GotFocusCommand
    /// <summary>
    /// Records the starting state when a sentence combo box in the step table gains focus.
    /// </summary>
    internal class Sentence_GotFocusCommand : Abstract_EventArg_WindowCommand
    {
        protected internal RoutedEventArgs RoutedEventArgs { get; private set; }

        protected internal StepTableDataGrid DataGrid { get; private set; }

        protected internal ComboBox ComboBox { get; private set; }

        public Sentence_GotFocusCommand(ViewModel viewModel) : base(viewModel)
        { }

        protected override void Execute()
        {
            if (ViewModel?.StepTableViewModel is not null)
            {
                // This snapshot becomes StepTableRecord. The cell-edit-ending command compares
                // against it to decide whether an undo entry is needed.
                ViewModel.StepTableViewModel.StepTableRecord = ProjectFactory.BackupSteps(ViewModel.Project.Sentences.Items);
                ViewModel.StepTableViewModel.SentenceComboBox = ComboBox;
            }
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window is null)
                {
                    return false;
                }
                // CanExecute fills the fields that Execute reads, so the arguments and the combo
                // box for this event are captured here.
                RoutedEventArgs = EventArgs as RoutedEventArgs;
                if (RoutedEventArgs is null)
                {
                    return false;
                }
                // The combo box comes from the second element of Objects. Anything that is not a
                // ComboBox disables the command.
                ComboBox = Objects[1] as ComboBox;
                if (ComboBox is null)
                {
                    return false;
                }
                DataGrid ??= DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(Window);
                if (DataGrid is null)
                {
                    return false;
                }
                // Window was already checked above, so this returns true once the arguments, the
                // combo box and the grid have all been found.
                return Window is not null;
            }
            catch
            { }
            return false;
        }

        protected override void CancelUiEdit()
        { }
    }
    #endregion
    #region Sentence_InsertCommand
    /// <summary>
    /// Menu command that inserts one new sentence for each distinct sentence touched by the grid
    /// selection.
    /// </summary>
    internal class Sentence_InsertCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid DataGrid { get; private set; }

        protected internal Dictionary<int, Step> ActionStep { get; private set; }

        public Sentence_InsertCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Sentence_Insert, true)
        { }

        protected override void Execute()
        {
            // The action receives this empty list. After the push, whatever steps the list holds
            // become the new selection; if it stays empty, the selection is only cleared.
            List<Step> insertActioin = new();
            ViewModel?.UndoManager.Push(new Sentence_InsertAction(ViewModel, ActionStep, insertActioin));
            DataGrid?.SelectedItems.Clear();
            foreach (Step item in insertActioin)
            {
                DataGrid?.SelectedItems.Add(item);
            }
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window is null)
                {
                    return false;
                }
                DataGrid ??= DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(Window);
                if (DataGrid is null)
                {
                    return false;
                }
                // The dictionary is rebuilt on every CanExecute, so it reflects the current
                // selection.
                ActionStep = new Dictionary<int, Step>();
                if (ViewModel?.Project is SpiEncoderProject project)
                {
                    // The where clause runs lazily inside the foreach, so ContainsKey sees keys
                    // added in earlier iterations. Selected rows in sentences 2, 2 and 4 give two
                    // entries, keyed 2 and 4.
                    foreach (Step item in from item in DataGrid?.SelectedItems.Cast<Step>()
                                          where !ActionStep.ContainsKey(item.SentenceNO)
                                          select item)
                    {
                        // The stored value is not the selected row but the item at StepIndex minus
                        // SentenceIndex. For example, StepIndex 7 with SentenceIndex 2 stores item
                        // 5.
                        ActionStep.Add(item.SentenceNO, project.Sentences.Items[item.StepIndex - item.SentenceIndex]);
                    }
                }
                // Each entry adds one step and one sentence, so both counts grow by
                // ActionStep.Count. With two entries and 98 items, MaxStepCount must be at least
                // 100.
                return ActionStep.Count is not 0
                    && (ViewModel?.Project?.Sentences.Items.Count + ActionStep.Count) <= ViewModel?.Project?.Sentences.Items.MaxStepCount
                    && (ViewModel?.Project?.Sentences.SentenceCount + ActionStep.Count) <= ViewModel?.Project?.Sentences.Items.MaxSentenceCount;
            }
            catch
            { }
            return false;
        }
    }
    #endregion
    #region Sentence_RemoveCommand
    /// <summary>
    /// Menu command that removes, in one undoable action, every sentence touched by the selection.
    /// </summary>
    internal class Sentence_RemoveCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid DataGrid { get; private set; }

        protected internal Dictionary<int, Step> ActionStep { get; private set; }

        public Sentence_RemoveCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Sentence_Remove, true)
        { }

        protected override void Execute()
        {
            ViewModel?.UndoManager.Push(new Sentence_RemoveAction(ViewModel, ActionStep));
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window is null)
                {
                    return false;
                }
                DataGrid ??= DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(Window);
                if (DataGrid is null)
                {
                    return false;
                }
                ActionStep = new Dictionary<int, Step>();
                // The same lazy filtering keeps the first selected row of each SentenceNO, in
                // selection order. Later rows from the same sentence are skipped.
                foreach (Step item in from Step item in DataGrid.SelectedItems
                                      where !ActionStep.ContainsKey(item.SentenceNO)
                                      select item)
                {
                    ActionStep.Add(item.SentenceNO, item);
                }
                // An empty selection disables the command.
                return ActionStep.Count is not 0;
            }
            catch
            { }
            return false;
        }
    }
    #endregion
    #region Sentence_SelectionChangedCommand
    /// <summary>
    /// Stores the most recent selection change of a sentence combo box in the step table.
    /// </summary>
    internal class Sentence_SelectionChangedCommand : Abstract_EventArg_WindowCommand
    {
        protected internal SelectionChangedEventArgs SelectionChangedEventArgs { get; private set; }

        protected internal StepTableDataGrid DataGrid { get; private set; }

        protected internal ComboBox ComboBox { get; private set; }

        public Sentence_SelectionChangedCommand(ViewModel viewModel) : base(viewModel)
        { }

        protected override void Execute()
        {
            if (ViewModel?.StepTableViewModel is not null)
            {
                // The sender combo box is paired with its arguments. Edit ending can then check
                // that the change came from the same combo box that was stored on focus.
                ViewModel.StepTableViewModel.SentenceSelectionChangedEventArgs = Tuple.Create(ComboBox, SelectionChangedEventArgs);
            }
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window is null)
                {
                    return false;
                }
                SelectionChangedEventArgs = EventArgs as SelectionChangedEventArgs;
                if (SelectionChangedEventArgs is null)
                {
                    return false;
                }
                ComboBox = Objects[1] as ComboBox;
                if (ComboBox is null)
                {
                    return false;
                }
                DataGrid ??= DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(Window);
                if (DataGrid is null)
                {
                    return false;
                }
                return Window is not null;
            }
            catch
            { }
            return false;
        }

        protected override void CancelUiEdit()
        { }
    }
    #endregion
    #region StepTable_CellEditEndingCommand
    /// <summary>
    /// Applies sentence and section combo box changes when a step-table cell edit ends, then clears
    /// the per-edit state.
    /// </summary>
    internal class StepTable_CellEditEndingCommand : Abstract_EventArg_WindowCommand
    {
        protected internal DataGridCellEditEndingEventArgs DataGridCellEditEndingEventArgs { get; private set; }

        protected internal StepTableDataGrid DataGrid { get; private set; }

        public StepTable_CellEditEndingCommand(ViewModel viewModel) : base(viewModel)
        { }

        protected override void Execute()
        {
            // The sentence change runs first, then the section change. Each pushes its own undo
            // entry when the steps differ from StepTableRecord.
            SentenceChanged();
            SectionChanged();
            // When the confirm flag is set, NotPassCommitEditCount becomes 1. The flag is then
            // cleared on every edit end, so it affects only one edit.
            if (ViewModel?.ConfirmDataGridTextBoxCell ?? false)
            {
                ViewModel.StepTableViewModel.NotPassCommitEditCount = 1;
            }
            if (ViewModel is not null)
            {
                ViewModel.ConfirmDataGridTextBoxCell = false;
            }
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window is null)
                {
                    return false;
                }
                DataGridCellEditEndingEventArgs = EventArgs as DataGridCellEditEndingEventArgs;
                if (DataGridCellEditEndingEventArgs is null)
                {
                    return false;
                }
                DataGrid ??= DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(Window);
                if (DataGrid is null)
                {
                    return false;
                }
                return Window is not null;
            }
            catch
            { }
            return false;
        }

        /// <summary>
        /// Moves steps into the neighbouring sentence after a committed sentence combo change.
        /// Returns true whenever that change was handled, even if the number is unchanged.
        /// </summary>
        private bool SentenceChanged()
        {
            bool isSentenceChanged = false;
            // This runs only for a committed edit whose last recorded selection change came from
            // the combo box captured on focus. Nothing is done when no selection-changed event
            // has been stored yet.
            if (DataGridCellEditEndingEventArgs.EditAction is DataGridEditAction.Commit && ViewModel.StepTableViewModel.SentenceComboBox is not null && ViewModel.StepTableViewModel.SentenceSelectionChangedEventArgs is not null && ViewModel.StepTableViewModel.SentenceSelectionChangedEventArgs.Item2 is not null && ViewModel.StepTableViewModel.SentenceSelectionChangedEventArgs.Item1.Equals(ViewModel.StepTableViewModel.SentenceComboBox))
            {
                Step step = (Step)DataGridCellEditEndingEventArgs.Row.Item;
                int pre = step.SentenceNO;
                // The new sentence number is read by reflection. The property named by
                // SelectedValuePath is read from SelectionBoxItem and converted to int.
                int next = Convert.ToInt32(ViewModel.StepTableViewModel.SentenceComboBox.SelectionBoxItem.GetType().GetProperty(ViewModel.StepTableViewModel.SentenceComboBox.SelectedValuePath).GetValue(ViewModel.StepTableViewModel.SentenceComboBox.SelectionBoxItem, null));
                if (pre != next)
                {
                    // Only the direction of the change matters, because steps are passed pre + 1
                    // or pre - 1. So pre 3 with next 5 still targets sentence 4.
                    if (next > pre)
                    {
                        // The list is walked backwards from its end and stops at the edited step.
                        // Suppose sentence 3 holds items 4 to 7 and the edit is on item 5: items
                        // 7, 6 and 5 go to ModifySentence_Insert_Front with 4, and item 4 does
                        // not.
                        for (int i = ViewModel.Project.Sentences.Items.Count - 1; i >= 0; i--)
                        {
                            Step s = ViewModel.Project.Sentences.Items[i];
                            if (s.SentenceNO == pre)
                            {
                                ViewModel.Project.ModifySentence_Insert_Front(s, (pre + 1));
                            }
                            if (ReferenceEquals(s, step))
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Here the list is walked forwards from its start, again stopping at the
                        // edited step. With sentence 3 at items 4 to 7 and the edit on item 5,
                        // items 4 and 5 go to ModifySentence_Insert_Back with 2.
                        foreach (Step s in ViewModel.Project.Sentences.Items)
                        {
                            if (s.SentenceNO == pre)
                            {
                                ViewModel.Project.ModifySentence_Insert_Back(s, (pre - 1));
                            }
                            if (ReferenceEquals(s, step))
                            {
                                break;
                            }
                        }
                    }
                }
                // An undo entry holding the old record and the new state is pushed only when they
                // differ. StepTableRecord itself is not refreshed on this path.
                List<UndoStep> state = ProjectFactory.BackupSteps(ViewModel.Project.Sentences.Items);
                if (!ProjectFactory.CompareSteps(state, ViewModel.StepTableViewModel.StepTableRecord))
                {
                    ViewModel.UndoManager.Push(new Normal_StepTable_Action(ViewModel, ViewModel.StepTableViewModel.StepTableRecord, state));
                }
                isSentenceChanged = true;
            }
            // This is cleared on every call, so later edit ends do nothing here until a focus
            // event stores a combo box again.
            ViewModel.StepTableViewModel.SentenceComboBox = null;
            return isSentenceChanged;
        }

        /// <summary>
        /// On a committed section combo change to the last row, appends a step to the same sentence
        /// and opens its matching cell for editing.
        /// </summary>
        private bool SectionChanged()
        {
            bool isSectionChanged = false, crtStepTable = false;
            if (DataGridCellEditEndingEventArgs.EditAction is DataGridEditAction.Commit && ViewModel.StepTableViewModel.SectionComboBox is not null && ViewModel.StepTableViewModel.SectionSelectionChangedEventArgs is not null && ViewModel.StepTableViewModel.SectionSelectionChangedEventArgs.Item2 is not null && ViewModel.StepTableViewModel.SectionSelectionChangedEventArgs.Item1.Equals(ViewModel.StepTableViewModel.SectionComboBox))
            {
                Step step = (Step)DataGridCellEditEndingEventArgs.Row.Item;
                // Only an edit on the last item of the list can append a step.
                if (ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].Equals(step))
                {
                    object item = ViewModel.StepTableViewModel.SectionComboBox.SelectedItem;
                    // This compares references: a selected item that is a different object from
                    // SelectedValue counts as a change.
                    if (ViewModel.StepTableViewModel.SelectedValue != item)
                    {
                        // Appending needs one free step slot. Without one, only the undo check
                        // below runs.
                        if (ViewModel.Project.Sentences.Items.Count + 1 <= ViewModel.Project.Sentences.Items.MaxStepCount)
                        {
                            // The new step is added to the edited step's sentence, and the new
                            // last item becomes the sole selection.
                            ViewModel.Project.AddStep(step.SentenceNO, null);
                            DataGrid.SelectedItems.Clear();
                            DataGrid.SelectedItems.Add(ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1]);
                            // The cell in the new last row, in the same display column as the
                            // edited cell, is looked up. If none is returned, no focus or edit
                            // starts and crtStepTable stays false.
                            DataGridCell cell = GuiFactory.GetCell(DataGrid, (ViewModel.Project.Sentences.Items.Count - 1), DataGridCellEditEndingEventArgs.Column.DisplayIndex);
                            if (cell is not null)
                            {
                                ScrollViewer scrollViewer = DependencyFactory.GetFirstChildOfTypes<ScrollViewer>(DataGrid);
                                DataGrid.CurrentItem = ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1];
                                if (scrollViewer is not null)
                                {
                                    // Scrolling happens only when a ScrollViewer is found inside
                                    // the grid.
                                    DataGrid.ScrollIntoView(ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1]);
                                }
                                cell.Focus();
                                // Editing begins through routed arguments for
                                // Selector.SelectedEvent, with the new cell as the source.
                                DataGrid.BeginEdit(new RoutedEventArgs(Selector.SelectedEvent, cell));
                                crtStepTable = true;
                            }
                        }
                    }
                }
                List<UndoStep> stepTable = ProjectFactory.BackupSteps(ViewModel.Project.Sentences.Items);
                if (!ProjectFactory.CompareSteps(stepTable, ViewModel.StepTableViewModel.StepTableRecord))
                {
                    ViewModel.UndoManager.Push(new Normal_StepTable_Action(ViewModel, ViewModel.StepTableViewModel.StepTableRecord, stepTable));
                    // Unlike the sentence path, the baseline is refreshed after the push, so the
                    // next comparison uses the table as it is now.
                    ViewModel.StepTableViewModel.StepTableRecord = ProjectFactory.BackupSteps(ViewModel.Project.Sentences.Items);
                }
                isSectionChanged = true;
            }
            // When a new row was opened for editing, SectionComboBox is kept so the end of that
            // edit can be processed as well. Otherwise it is cleared.
            if (!crtStepTable)
            {
                ViewModel.StepTableViewModel.SectionComboBox = null;
            }
            return isSectionChanged;
        }

        protected override void CancelUiEdit()
        { }
    }
    #endregion
    #region StepTable_DropCommand
    /// <summary>
    /// Handles rows dragged onto the step table as a selected-item collection.
    /// </summary>
    internal class StepTable_DropCommand : Abstract_EventArg_WindowCommand
    {
        protected internal IList ActionList { get; private set; }

        protected internal DragEventArgs DragEventArgs { get; private set; }

        protected internal StepTableDataGrid DataGrid { get; private set; }

        public StepTable_DropCommand(ViewModel viewModel) : base(viewModel)
        { }

        protected override void Execute()
        {
            // Only drops whose effect is Copy change anything.
            if (DragEventArgs.Effects is DragDropEffects.Copy)
            {
                StepTableDropSourceFile();
            }
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window is null)
                {
                    return false;
                }
                DragEventArgs = EventArgs as DragEventArgs;
                if (DragEventArgs is null)
                {
                    return false;
                }
                DataGrid ??= DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(Window);
                if (DataGrid is null)
                {
                    return false;
                }
                // The dragged rows are read from the data object under this format name as an
                // IList. Any other payload gives null and disables the command.
                ActionList = DragEventArgs.Data.GetData("System.Windows.Controls.SelectedItemCollection") as IList;
                // The capacity check adds one to the current step count, whatever the number of
                // dragged rows.
                return Window is not null
                    && ActionList is not null
                    && !((ViewModel.Project.Sentences.Items.Count + 1) > ViewModel.Project.Sentences.Items.MaxStepCount);
            }
            catch
            { }
            return false;
        }

        private void StepTableDropSourceFile()
        {
            // The action receives the grid's DragSelectItem together with the dragged list.
            ViewModel.UndoManager.Push(new StepTable_DropAction(ViewModel, DataGrid.DragSelectItem, ActionList));
        }
    }
    #endregion
    #region Step_AddCommand
    /// <summary>
    /// Menu command that appends a step through an undoable action and selects the resulting last
    /// row.
    /// </summary>
    internal class Step_AddCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid DataGrid { get; private set; }

        public Step_AddCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Step_Add, true)
        { }

        protected override void Execute()
        {
            ViewModel?.UndoManager.Push(new Step_AddAction(ViewModel));
            if (ViewModel?.Project is SpiEncoderProject project)
            {
                // DataGrid is used without a null check here. CanExecute returns false whenever it
                // could not find the grid.
                DataGrid.SelectedItems.Clear();
                DataGrid.SelectedItems.Add(project.Sentences.Items[project.Sentences.Items.Count - 1]);
            }
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window is null)
                {
                    return false;
                }
                DataGrid ??= DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(Window);
                if (DataGrid is null)
                {
                    return false;
                }
                // With no project, the lifted comparison yields false and the command is disabled.
                return (ViewModel?.Project?.Sentences.Items.Count + 1) <= ViewModel?.Project?.Sentences.Items.MaxStepCount;
            }
            catch
            { }
            return false;
        }
    }
    #endregion
    #region Step_InsertCommand
    /// <summary>
    /// Menu command that inserts new steps at the selected rows through one undoable action.
    /// </summary>
    internal class Step_InsertCommand : Abstract_Window_MenuItemCommand
    {
        protected internal List<Step> ActionStep { get; private set; }

        protected internal DataGrid DataGrid { get; private set; }

        public Step_InsertCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Step_Insert, true)
        { }

        protected override void Execute()
        {
            // After the push, the steps in this list become the new selection.
            List<Step> insertActioin = new();
            ViewModel?.UndoManager.Push(new Step_InsertAction(ViewModel, ActionStep, insertActioin));
            DataGrid?.SelectedItems.Clear();
            foreach (Step item in insertActioin)
            {
                DataGrid?.SelectedItems.Add(item);
            }
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window is null)
                {
                    return false;
                }
                DataGrid ??= DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(Window);
                if (DataGrid is null)
                {
                    return false;
                }
                ActionStep = new List<Step>();
                foreach (Step item in DataGrid?.SelectedItems.Cast<Step>())
                {
                    ActionStep.Add(item);
                }
                // Sort uses Step's own ordering, and Reverse makes it descending, so the action
                // receives the highest selected step first.
                ActionStep.Sort();
                ActionStep.Reverse();
                // One step is needed per selected row. For example, 3 rows with 95 items give 98,
                // which passes against a MaxStepCount of 100.
                return ActionStep.Count is not 0 && (ViewModel?.Project?.Sentences.Items.Count + ActionStep.Count) <= ViewModel?.Project?.Sentences.Items.MaxStepCount;
            }
            catch
            { }
            return false;
        }
    }
    #endregion
    #region Step_RemoveAllCommand
    /// <summary>
    /// Menu command that removes every step in one undoable action.
    /// </summary>
    internal class Step_RemoveAllCommand : Abstract_Window_MenuItemCommand
    {
        public Step_RemoveAllCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Step_RemoveAll, true)
        { }

        protected override void Execute()
        {
            ViewModel.UndoManager.Push(new Step_RemoveAllAction(ViewModel));
        }

        protected override bool CanExecute()
        {
            // A step count of zero disables the command.
            return Window is not null && ViewModel?.Project?.Sentences.Items.Count is not 0;
        }
    }
    #endregion
}
