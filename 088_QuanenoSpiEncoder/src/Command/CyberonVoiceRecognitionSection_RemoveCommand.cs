/*
 * Two menu commands empty the voice-recognition grid: one removes the selected rows and the other
 * removes all rows, each by pushing a remove action onto the view model's undo manager. Each
 * command's CanExecute finds the CyberonVoiceRecognitionDataGrid in its window once and keeps it.
 * The single-row command also works out the row indexes there. Execute then clears the grid's
 * selection and pushes the action, so it relies on CanExecute having just run.
 */
namespace Quaneno.SpiEncoder.Command
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;

    using Quaneno.SpiEncoder.Core;
    using Quaneno.SpiEncoder.Factory;
    using Quaneno.SpiEncoder.Gui;

    /// <summary>
    /// Removes the selected voice-recognition rows as one undoable action.
    /// </summary>
    internal class CyberonVoiceRecognitionSection_RemoveCommand : Abstract_Window_MenuItemCommand
    {
        /// <summary>
        /// Found on the first CanExecute that has a window and reused after that; Execute
        /// dereferences it, so it must already be set.
        /// </summary>
        protected internal DataGrid DataGrid { get; private set; }

        /// <summary>
        /// Rebuilt on every CanExecute from the grid's current selection and handed to the action
        /// as it is; for example, selected rows at 3, 0 and 4 give {4, 3, 0}.
        /// </summary>
        protected List<int> ActionIndex { get; private set; }

        public CyberonVoiceRecognitionSection_RemoveCommand(ViewModel viewModel) : base(viewModel, MenuItemType.CyberonVoiceRecognitionSection_Remove, true)
        {
        }

        protected override void Execute()
        {
            this.DataGrid.SelectedItems.Clear();
            ViewModel.UndoManager.Push(new CyberonVoiceRecognitionSection_RemoveAction(ViewModel, ActionIndex));
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window == null)
                    return false;
                this.DataGrid = this.DataGrid ?? this.Window.GetFirstChildOfTypes<CyberonVoiceRecognitionDataGrid>();
                if (DataGrid == null)
                    return false;
                // Selected items that are no longer in the project's list give IndexOf -1 and are
                // dropped; with no project the list is empty and the command is off.
                this.ActionIndex = ViewModel?.Project == null ? new List<int>() : this.DataGrid.SelectedItems.OfType<CyberonVoiceRecognition_Section>().Select(item => ViewModel.Project.CyberonVoiceRecognitionSection.Items.IndexOf(item)).Where(index => index != -1).ToList();
                ActionIndex.Sort();
                // Highest first, so removing one row does not shift the rows still pending.
                ActionIndex.Reverse();
                return ActionIndex.Count != 0;
            }
            catch
            {
                // Any exception while looking up the grid or the indexes disables the command
                // instead of reaching the caller.
                return false;
            }
        }
    }

    /// <summary>
    /// Clears every voice-recognition row as one undoable action.
    /// </summary>
    internal class CyberonVoiceRecognitionSection_RemoveAllCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid DataGrid { get; private set; }

        public CyberonVoiceRecognitionSection_RemoveAllCommand(ViewModel viewModel) : base(viewModel, MenuItemType.CyberonVoiceRecognitionSection_RemoveAll, true)
        {
        }

        protected override void Execute()
        {
            this.DataGrid.SelectedItems.Clear();
            ViewModel.UndoManager.Push(new CyberonVoiceRecognitionSection_RemoveAllAction(ViewModel));
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window == null)
                    return false;
                this.DataGrid = this.DataGrid ?? this.Window.GetFirstChildOfTypes<CyberonVoiceRecognitionDataGrid>();
                if (DataGrid == null)
                    return false;
                // Enabled only when the project has at least one row; with no view model or no
                // project the count falls back to 0 and the command is off.
                return ((ViewModel?.Project?.CyberonVoiceRecognitionSection.Items.Count ?? 0) != 0);
            }
            catch
            {
                return false;
            }
        }
    }
}
