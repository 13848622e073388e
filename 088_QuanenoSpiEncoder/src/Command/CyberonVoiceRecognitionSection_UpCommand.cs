/*
 * Pushes an undoable action for moving the selected voice-recognition rows up, after dropping the
 * rows that cannot move. CanExecute caches the grid, sorts the selected row indexes ascending and
 * removes the unbroken run that starts at index 0. Execute passes what remains to the action.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    internal class CyberonVoiceRecognitionSection_UpCommand : Abstract_Window_MenuItemCommand
    {
        protected internal System.Windows.Controls.DataGrid DataGrid { get; private set; } = null;
        protected internal List<int> ActionIndex { get; private set; }

        public CyberonVoiceRecognitionSection_UpCommand(ViewModel viewModel) : base(viewModel, Core.MenuItemType.CyberonVoiceRecognitionSection_Up, true)
        {
        }

        protected override void Execute()
        {
            ViewModel.UndoManager.Push(new CyberonVoiceRecognitionSection_UpAction(ViewModel, ActionIndex));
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
                    DataGrid = DependencyFactory.GetFirstChildOfTypes<CyberonVoiceRecognitionDataGrid>(Window);
                }

                if (DataGrid == null)
                {
                    return false;
                }

                // ViewModel is not null-checked on this line. If it is null, the exception is
                // caught below and the command is disabled.
                ActionIndex = (ViewModel.Project == null
                    ? new List<int>()
                    : DataGrid?.SelectedItems.Cast<Core.CyberonVoiceRecognition_Section>()
                        .Select(item => ViewModel.Project.CyberonVoiceRecognitionSection.Items.IndexOf(item))
                        .Where(index => index != -1).ToList());
                ActionIndex.Sort();

                if (ActionIndex.Count == 0)
                {
                    return false;
                }

                // A run of selected rows starting at index 0 is removed, since those rows are
                // already at the top. Example: [0, 1, 3] drops 0 and 1 and leaves [3], while [1,
                // 3] is kept whole.
                if (ActionIndex[0] == 0)
                {
                    int i = 0;

                    while (ActionIndex.Count != 0 && ActionIndex[0] == i)
                    {
                        ActionIndex.RemoveAt(0);
                        i++;
                    }
                }

                // Disabled when every selected row was part of the top run.
                return ActionIndex.Count != 0;
            }
            catch
            {
                return false;
            }
        }
    }
}
