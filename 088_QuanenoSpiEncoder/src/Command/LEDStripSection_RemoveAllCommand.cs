/*
 * Removes every LED strip section as one undoable action. It is enabled only when the window
 * contains an LEDStripDataGrid and the project has at least one section.
 */
namespace Quaneno.SpiEncoder.Command
{
    using System.Windows.Controls;

    using Quaneno.SpiEncoder.Core;
    using Quaneno.SpiEncoder.Factory;
    using Quaneno.SpiEncoder.Gui;

    internal class LEDStripSection_RemoveAllCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid DataGrid { get; private set; }

        public LEDStripSection_RemoveAllCommand(ViewModel viewModel) : base(viewModel, MenuItemType.LEDStripSection_RemoveAll, true)
        {
        }

        protected override void Execute()
        {
            this.DataGrid.SelectedItems.Clear();
            ViewModel.UndoManager.Push(new LEDStripSection_RemoveAllAction(ViewModel));
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window == null)
                    return false;
                // The grid is looked up in the window once and reused on later calls.
                this.DataGrid = this.DataGrid ?? this.Window.GetFirstChildOfTypes<LEDStripDataGrid>();
                if (DataGrid == null)
                    return false;
                // A missing project counts as an empty list, which leaves the command disabled.
                return ((ViewModel?.Project?.LEDStripSection.Items.Count ?? 0) != 0);
            }
            catch
            {
                // Any exception during the check leaves the command disabled.
                return false;
            }
        }
    }
}
