/*
 * Moves chosen user-defined sections up one place by passing the item at each index to
 * ModifyUserDefinedSection at the index below. The constructor copies the step indexes and applies
 * the move at once. Redo replays the same steps, and Undo works from the shifted indexes in
 * reverse order.
 */
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.SpiEncoder
{
    #region UndoableAction

    internal class UserDefinedSection_UpAction : IUndoable
    {
        #region Protected Fields

        protected ViewModel ViewModel;

        protected List<int> Sections = new List<int>();

        #endregion Protected Fields

        #region Public Constructors

        public UserDefinedSection_UpAction(ViewModel viewModel, List<int> steps)
        {
            ViewModel = viewModel;

            // Copies the integers, so later changes to the caller's list do not alter what Redo
            // replays.
            Sections.Clear();
            foreach (var step in steps)
            {
                Sections.Add(step);
            }

            Execute(steps);
        }

        #endregion Public Constructors

        #region Operation

        private void Execute(IEnumerable<int> steps)
        {
            // Skips index 0, which has no place above it, and any index beyond the list; with
            // three items, steps [0, 2] move only index 2.
            foreach (var index in steps.Where(index => index - 1 >= 0 && index < ViewModel.Project.UserDefinedSection.Items.Count))
            {
                ViewModel.Project.ModifyUserDefinedSection(index - 1, ViewModel.Project.UserDefinedSection.Items[index]);
            }
        }

        #endregion Operation

        #region IUndoable

        public void Undo()
        {
            // Each moved item now sits one lower, so steps are shifted down by one and reversed,
            // which makes the last move the first one undone.
            var steps = Sections.Select(step => step - 1).ToList();
            steps.Reverse();

            foreach (var index in steps.Where(index => index >= 0 && index + 1 < ViewModel.Project.UserDefinedSection.Items.Count && index < ViewModel.Project.UserDefinedSection.Items.Count))
            {
                ViewModel.Project.ModifyUserDefinedSection(index + 1, ViewModel.Project.UserDefinedSection.Items[index]);
            }
        }

        public void Redo()
        {
            Execute(Sections);
        }

        #endregion IUndoable
    }

    #endregion
}
