/*
 * Builds and pushes an undoable action from the action-section rows selected in the action grid.
 * This is the step-based counterpart of the sentence command and checks only the step limit.
 * CanExecute caches the action grid, recomputes the sorted indexes of the selected rows on every
 * call, and stores them for Execute.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Action_Section = Quaneno.SpiEncoder.Core.Action_Section;

namespace Quaneno.SpiEncoder.Command
{
    internal class ActionSection_AddSteptoSentencesbyStepCommand : Abstract_Window_MenuItemCommand
    {
        protected internal System.Windows.Controls.DataGrid DataGrid { get; private set; } = null;
        protected List<int> ActionIndex { get; private set; }

        public ActionSection_AddSteptoSentencesbyStepCommand(ViewModel viewModel) : base(viewModel, MenuItemType.ActionSection_AddSteptoSentencesbyStep, true)
        {
        }

        protected override void Execute()
        {
            ViewModel.UndoManager.Push(new ActionSection_AddSteptoSentencesbyStepAction(ViewModel, ActionIndex));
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

                // Selected rows are turned into indexes in the project's action list, and rows not
                // found there (-1) are dropped. With no project the list is empty. The sort gives
                // ascending order, so a selection of rows 4 and 1 becomes [1, 4].
                ActionIndex = (ViewModel?.Project == null
                    ? new List<int>()
                    : DataGrid?.SelectedItems.Cast<Action_Section>()
                        .Select(item => ViewModel.Project.ActionSection.Items.IndexOf(item))
                        .Where(index => index != -1).ToList());
                ActionIndex.Sort();

                // step is set only when the last sentence entry has a null Section.Value.
                Step step = ViewModel?.Project?.Sentences.Items.Count > 0 &&
                    ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].Section.Value == null
                    ? ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1]
                    : null;

                // Only the step limit is checked here. The comparison is on nullable values, so a
                // missing project, StepCount or MaxStepCount makes the lifted <= false. In that
                // case only an existing open step can enable the command.
                return ActionIndex.Count != 0 &&
                    (step != null || 
                    ViewModel?.Project?.Sentences.StepCount + 1 <= ViewModel?.Project?.Sentences.Items.MaxStepCount);
            }
            catch
            {
                return false;
            }
        }
    }
}
