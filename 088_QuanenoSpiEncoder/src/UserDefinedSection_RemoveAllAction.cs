/*
 * Removes every user-defined section and keeps snapshots taken before and after the removal as
 * UndoSections and RedoSections.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using System.Linq;

namespace Quaneno.SpiEncoder
{
    #region UndoableAction

    internal class UserDefinedSection_RemoveAllAction : Abstract_UserDefinedSectionAction
    {
        #region Public Constructors

        public UserDefinedSection_RemoveAllAction(ViewModel viewModel)
            : base(viewModel)
        {
            UndoSections = ViewModel.Project.UserDefinedSection.Items.Select(item => new UndoUserDefinedSection(item)).ToList();

            // Runs between the two snapshots, so RedoSections captures the emptied list.
            Execute();

            RedoSections = ViewModel.Project.UserDefinedSection.Items.Select(item => new UndoUserDefinedSection(item)).ToList();
        }

        #endregion Public Constructors

        #region Operation

        private void Execute()
        {
            // Removes index 0 until nothing remains; an already empty list is left untouched.
            while (ViewModel.Project.UserDefinedSection.Items.Count > 0)
            {
                ViewModel.Project.RemoveUserDefinedSection(0);
            }
        }

        #endregion Operation
    }

    #endregion
}
