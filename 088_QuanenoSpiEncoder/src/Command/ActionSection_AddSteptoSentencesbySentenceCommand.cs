/*
 * Builds and pushes an undoable action from the action-section rows selected in the action grid,
 * once the sentence list can take them. CanExecute finds the action grid in the window the first
 * time and caches it. On each call it also recomputes the sorted indexes of the selected rows.
 * Execute passes those indexes to the action, so it works only on what the most recent CanExecute
 * call computed.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Action_Section = Quaneno.SpiEncoder.Core.Action_Section;

namespace Quaneno.SpiEncoder.Command
{
    internal class ActionSection_AddSteptoSentencesbySentenceCommand : Abstract_Window_MenuItemCommand
    {
        protected internal System.Windows.Controls.DataGrid DataGrid { get; private set; }
        protected List<int> ActionIndex { get; private set; }

        public ActionSection_AddSteptoSentencesbySentenceCommand(ViewModel viewModel) : base(viewModel, MenuItemType.ActionSection_AddSteptoSentencesbySentence, true)
        {
        }

        protected override void Execute()
        {
            ViewModel.UndoManager.Push(new ActionSection_AddSteptoSentencesbySentenceAction(ViewModel, ActionIndex));
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window == null)
                {
                    return false;
                }

                if (DataGrid == null)
                {
                    DataGrid = DependencyFactory.GetFirstChildOfTypes<ActionDataGrid>(Window);
                }

                if (DataGrid == null)
                {
                    return false;
                }

                // Each selected row is mapped to its position in the project's action list, and
                // rows not found there (IndexOf gives -1) are dropped. With no project the list is
                // empty, which keeps the command disabled. Sorting puts the indexes in list order:
                // selecting rows 5 then 2 gives [2, 5].
                ActionIndex = (ViewModel?.Project == null
                    ? new List<int>()
                    : DataGrid?.SelectedItems.Cast<Action_Section>()
                        .Select(item => ViewModel.Project.ActionSection.Items.IndexOf(item))
                        .Where(index => index != -1).ToList());
                ActionIndex.Sort();

                // step is non-null only when the sentence list has entries and the Section.Value
                // of its last entry is null.
                Step step = ViewModel?.Project?.Sentences.Items.Count > 0 &&
                    ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].Section.Value == null
                    ? ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1]
                    : null;

                // Enabled when at least one row mapped and either the open last entry exists, or
                // one more step and one more sentence both stay within their maximums. For
                // example, StepCount 9 with MaxStepCount 10 passes because 10 <= 10. If a maximum
                // is not an int, the pattern match fails and only an existing step can enable the
                // command.
                return ActionIndex.Count != 0 && (step != null ||
                    (ViewModel?.Project?.Sentences.Items.MaxStepCount is int stepCount &&
                    ViewModel?.Project?.Sentences.StepCount + 1 <= stepCount &&
                    ViewModel?.Project?.Sentences.Items.MaxSentenceCount is int sentenceCount &&
                    ViewModel?.Project?.Sentences.SentenceCount + 1 <= sentenceCount));
            }
            catch
            {
                // Any exception while probing the window or project disables the command instead
                // of propagating.
                return false;
            }
        }
    }
}
