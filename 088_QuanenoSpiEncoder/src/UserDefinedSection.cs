/*
 * Undoable moves and removals on a project's user-defined section list. The down action moves
 * chosen sections one position later, and it replays or reverses that move from its saved indices.
 * The remove action snapshots the whole list before and after deleting, and the base class
 * rebuilds the list from those snapshots.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;

namespace Quaneno.SpiEncoder
{
    internal class UserDefinedSection_DownAction : IUndoable
    {
        protected ViewModel ViewModel;
        protected List<int> Sections = new List<int>();

        public UserDefinedSection_DownAction(ViewModel viewModel, List<int> steps)
        {
            ViewModel = viewModel;

            Sections.Clear();

            foreach (int index in steps)
                Sections.Add(index);

            Execute(steps);
        }

        private void Execute(IEnumerable<int> steps)
        {
            // Only indices below Count - 1 move; with three sections, index 2 is skipped and index
            // 0 goes to position 1.
            foreach (int step in steps.Where(index => (index + 1) < ViewModel.Project.UserDefinedSection.Items.Count && index < ViewModel.Project.UserDefinedSection.Items.Count))
                ViewModel.Project.ModifyUserDefinedSection(step + 1, ViewModel.Project.UserDefinedSection.Items[step]);
        }

        public void Undo()
        {
            // Undo moves each section back from index + 1 to index, undoing the last move first.
            List<int> indexs = Sections.Select(step => step + 1).ToList();
            indexs.Reverse();
            foreach (int index in indexs.Where(index => (index - 1) >= 0 && index < ViewModel.Project.UserDefinedSection.Items.Count))
                ViewModel.Project.ModifyUserDefinedSection(index - 1, ViewModel.Project.UserDefinedSection.Items[index]);
        }

        public void Redo()
        {
            Execute(Sections);
        }
    }

    internal class UserDefinedSection_RemoveAction : Abstract_UserDefinedSectionAction
    {
        public UserDefinedSection_RemoveAction(ViewModel viewModel, IEnumerable<int> actionIndex) : base(viewModel)
        {
            UndoSections = ViewModel.Project.UserDefinedSection.Items.Select(item => new UndoUserDefinedSection(item)).ToList();

            Execute(actionIndex);

            RedoSections = ViewModel.Project.UserDefinedSection.Items.Select(item => new UndoUserDefinedSection(item)).ToList();
        }
        private void Execute(IEnumerable<int> actionIndex)
        {
            // Indices are removed one by one in the given order, without sorting.
            foreach (int index in actionIndex)
                ViewModel.Project.RemoveUserDefinedSection(index);
        }
    }
}
