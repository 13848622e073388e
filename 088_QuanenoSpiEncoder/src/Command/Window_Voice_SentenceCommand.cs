/*
 * Provides the enable checks and run steps for four voice-section menu commands. Each CanExecute
 * finds the voice grid in the window, and for the insert commands also the step table grid, then
 * keeps them in properties so later checks reuse them. It turns the selected Voice_Section rows
 * into their indices in the project's VoiceSection list and decides whether the command is
 * available. Execute then pushes a matching action onto the UndoManager, using the indices stored
 * by the most recent CanExecute, so Execute depends on CanExecute having run first. Any exception
 * thrown inside CanExecute is swallowed and reported as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// Inserts steps for the selected voice sections at the rows selected in the step table, with
    /// limits checked as for adding a new sentence.
    /// </summary>
    internal class VoiceSection_InsertSteptoSentencesbySentenceCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid VoiceDataGrid { get; private set; }
        protected internal DataGrid StepTableDataGrid { get; private set; }
        /// <summary>
        /// Sorted, ascending project indices of the selected voice sections, refreshed on every
        /// CanExecute and read by Execute.
        /// </summary>
        protected List<int> ActionIndex { get; private set; }

        public VoiceSection_InsertSteptoSentencesbySentenceCommand(ViewModel viewModel) : 
            base(viewModel, MenuItemType.VoiceSection_InsertSteptoSentencesbySentence, true)
        {
        }

        protected override void Execute()
        {
            // Passes the grid's live SelectedItems collection rather than a copy of the selection.
            ViewModel.UndoManager.Push(new VoiceSection_InsertSteptoSentencesbySentenceAction(ViewModel, StepTableDataGrid.SelectedItems, ActionIndex));
        }

        protected override bool CanExecute()
        {
            try
            {
                // Returning default here means returning false.
                if (Window is null)
                    return default;

                // get the voice section in gui
                if (VoiceDataGrid is null)
                    VoiceDataGrid = DependencyFactory.GetFirstChildOfTypes<VoiceDataGrid>(Window);

                if (VoiceDataGrid is null)
                    return default;

                // get the sentence section in gui
                if (StepTableDataGrid is null)
                    StepTableDataGrid = DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(Window);

                if (StepTableDataGrid is null)
                    return default;

                // get the selected voiceIndex
                ActionIndex = ViewModel?.Project is null ? new List<int>() : VoiceDataGrid.SelectedItems.Cast<Voice_Section>().Select(item => ViewModel.Project.VoiceSection.Items.IndexOf(item)).Where(index => index != -1).ToList();
                // Ascending order means the action receives the indices from first to last, not in
                // the order the user clicked them.
                ActionIndex.Sort();

                // the last sentence item have to be the details step of it
                // but only the current sentence
                Step? detailsStep = ViewModel?.Project?.Sentences.Items.Count > 0
                    && ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].Section.Value is null
                    ? ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1]
                    : null;

               // Without a details step, both counts must have room for one more. For example,
               // StepCount 9 with MaxStepCount 10 passes because 10 <= 10, while StepCount 10
               // fails. A null project makes the lifted comparison false.
               return ActionIndex.Count > 0
                    && StepTableDataGrid.SelectedItems.Count > 0
                    && (detailsStep is not null
                        || ViewModel?.Project?.Sentences.StepCount + 1 <= ViewModel?.Project?.Sentences.Items.MaxStepCount
                        && ViewModel?.Project?.Sentences.SentenceCount + 1 <= ViewModel?.Project?.Sentences.Items.MaxSentenceCount);
            }
            catch { }
            // Reached only when an exception was caught.
            return false;
        }

    }

    /// <summary>
    /// Appends steps for the selected voice sections. It needs no step table selection, so only the
    /// voice grid is looked up.
    /// </summary>
    internal class VoiceSection_AddSteptoSentencesbySentenceCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid DataGrid { get; private set; }
        protected List<int> ActionIndex { get; private set; }

        public VoiceSection_AddSteptoSentencesbySentenceCommand(ViewModel viewModel) : 
            base(viewModel, MenuItemType.VoiceSection_AddSteptoSentencesbySentence, true)
        {
        }

        protected override void Execute()
        {
            ViewModel.UndoManager.Push(new VoiceSection_AddSteptoSentencesbySentenceAction(ViewModel, ActionIndex));
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window is null)
                    return default;

                // get the voice section in gui
                if (DataGrid is null)
                    DataGrid = DependencyFactory.GetFirstChildOfTypes<VoiceDataGrid>(Window);

                if (DataGrid is null)
                    return default;

                // get the selected voiceIndex
                ActionIndex = ViewModel?.Project is null ? new List<int>() : DataGrid?.SelectedItems.Cast<Voice_Section>().Select(item => ViewModel.Project.VoiceSection.Items.IndexOf(item)).Where(index => index != -1).ToList();
                // If the project is null, the list is empty, so the count check below fails.
                ActionIndex.Sort();

                // the last sentence item have to be the details step of it
                // but only the current sentence
                Step? detailsStep = ViewModel?.Project?.Sentences.Items.Count > 0
                    && ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].Section.Value is null
                    ? ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1]
                    : null;

                // The same limits as the insert-by-sentence command apply, without the step table
                // requirement.
                return ActionIndex.Count > 0
                    && (detailsStep is not null
                        || ViewModel?.Project?.Sentences.StepCount + 1 <= ViewModel?.Project?.Sentences.Items.MaxStepCount
                        && ViewModel?.Project?.Sentences.SentenceCount + 1 <= ViewModel?.Project?.Sentences.Items.MaxSentenceCount);
            }
            catch { }
            return false;
        }
    }

    /// <summary>
    /// Inserts steps at the selected step table rows. Unlike the by-sentence commands, it checks
    /// only the step limit and not the sentence limit.
    /// </summary>
    internal class VoiceSection_InsertSteptoSentencesbyStepCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid VoiceDataGrid { get; private set; }
        protected internal DataGrid StepTableDataGrid { get; private set; }
        protected List<int> ActionIndex { get; private set; }

        public VoiceSection_InsertSteptoSentencesbyStepCommand(ViewModel viewModel) : 
            base(viewModel, MenuItemType.VoiceSection_InsertSteptoSentencesbyStep, true)
        {
        }

        protected override void Execute()
        {
            ViewModel.UndoManager.Push(new VoiceSection_InsertSteptoSentencesbyStepAction(ViewModel, StepTableDataGrid.SelectedItems, ActionIndex));
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window is null)
                    return default;

                // get the voice section in gui
                if (VoiceDataGrid is null)
                    VoiceDataGrid = DependencyFactory.GetFirstChildOfTypes<VoiceDataGrid>(Window);

                if (VoiceDataGrid is null)
                    return default;

                // get the sentence section in gui
                if (StepTableDataGrid is null)
                    StepTableDataGrid = DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(Window);

                if (StepTableDataGrid is null)
                    return default;

                // get the selected voiceIndex
                ActionIndex = ViewModel?.Project is null ? new List<int>() : VoiceDataGrid?.SelectedItems.Cast<Voice_Section>().Select(item => ViewModel.Project.VoiceSection.Items.IndexOf(item)).Where(index => index != -1).ToList();
                ActionIndex.Sort();

                // the last sentence item have to be the details step of it
                // but only the current sentence
                Step? detailsStep = ViewModel?.Project?.Sentences.Items.Count > 0
                    && ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].Section.Value is null
                    ? ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1]
                    : null;

                // With a null StepTableDataGrid this lifted comparison would be false, though the
                // earlier null check already returns first.
                return ActionIndex.Count > 0
                    && StepTableDataGrid?.SelectedItems.Count > 0
                    && (detailsStep is not null
                        || ViewModel?.Project?.Sentences.StepCount + 1 <= ViewModel?.Project?.Sentences.Items.MaxStepCount);
            }
            catch { }
            return false;
        }
    }

    /// <summary>
    /// Moves the selected voice sections one position down, ignoring any that are already packed
    /// against the bottom of the list.
    /// </summary>
    internal class VoiceSection_DownCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid DataGrid { get; private set; }
        /// <summary>
        /// After CanExecute this holds the movable indices in descending order, which is the order
        /// handed to the action.
        /// </summary>
        protected internal List<int> ActionIndex { get; private set; }

        public VoiceSection_DownCommand(ViewModel viewModel) :
            base(viewModel, MenuItemType.VoiceSection_Down, true)
        {
        }

        protected override void Execute()
        {
            ViewModel.UndoManager.Push(new VoiceSection_DownAction(ViewModel, ActionIndex));
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window is null)
                    return default;

                // get the voice section in gui
                if (DataGrid is null)
                    DataGrid = DependencyFactory.GetFirstChildOfTypes<VoiceDataGrid>(Window);

                if (DataGrid is null)
                    return default;

                // get the selected voiceIndex
                ActionIndex = ViewModel?.Project is null ? new List<int>() : DataGrid?.SelectedItems.OfType<Voice_Section>().Select(item => ViewModel.Project.VoiceSection.Items.IndexOf(item)).Where(index => index != -1).ToList();
                // Sorting and then reversing leaves the indices in descending order, with the
                // lowest row on the list first.
                ActionIndex.Sort();
                ActionIndex.Reverse();

                if (ActionIndex.Count == 0)
                    return false;

                // The first entry is the highest selected index.
                int lastIndex = ActionIndex[0];
                // Only when the bottom row is selected can there be a block that cannot move down.
                if (lastIndex == ViewModel?.Project?.VoiceSection.Items.Count - 1)
                {
                    // Walks upward from the last row and strips the contiguous run of selected
                    // rows at the bottom. For example, with Count 5 and selection {4,3,1}, the
                    // list starts as [4,3,1]. At i=4 the 4 is removed, at i=3 the 3 is removed,
                    // and at i=2 the loop stops because 1 != 2, leaving [1].
                    for (int i = ViewModel.Project.VoiceSection.Items.Count - 1; i >= 0; i--)
                    {
                        // The Count check stops indexing into an empty list when every row from
                        // the bottom up is selected.
                        if (ActionIndex.Count == 0 || ActionIndex[0] != i)
                            break;

                        ActionIndex.RemoveAt(0);
                    }
                }


                // False when every selected row was part of the bottom block, for example
                // selection {4,3} with Count 5.
                return ActionIndex.Count > 0;
            }
            catch { }
            return false;
        }
    }
}
