/*
 * Turns a committed cell edit in the LED-strip grid into an undoable action. The got-focus command
 * stores a snapshot of the LED-strip sections in LEDStripViewModel.Record and the focused combo
 * box in Element. When editing ends, this command takes a fresh snapshot and pushes an action
 * holding both only if they differ. Element is cleared on every edit end, so the next focus starts
 * tracking anew.
 */
using System.Linq;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    internal class LEDStripSection_CellEditEndingCommand : Abstract_EventArg_WindowCommand
    {
        protected internal System.Windows.Controls.DataGridCellEditEndingEventArgs DataGridCellEditEndingEventArgs { get; private set; }
        protected internal LEDStripDataGrid DataGrid { get; private set; } = null;

        public LEDStripSection_CellEditEndingCommand(ViewModel viewModel) : base(viewModel)
        {
        }

        protected override void Execute()
        {
            // Only a commit while an element is tracked is considered. A cancelled edit goes
            // straight to clearing Element.
            if (DataGridCellEditEndingEventArgs.EditAction == System.Windows.Controls.DataGridEditAction.Commit &&
                ViewModel.LEDStripViewModel.Element != null)
            {
                // The last selection change must have a non-null second item and a first item
                // equal to the tracked element. A commit coming from another control is therefore
                // not recorded.
                if (ViewModel.LEDStripViewModel.SelectionChangedEventArgs?.Item2 != null &&
                    ViewModel.LEDStripViewModel.SelectionChangedEventArgs?.Item1.Equals(ViewModel.LEDStripViewModel.Element) == true)
                {
                    System.Collections.Generic.List<UndoLEDStripSection> undoRedo =
                        ViewModel.Project.LEDStripSection.Items.Select(item => new UndoLEDStripSection(item)).ToList();

                    // When the new snapshot equals Record, nothing is pushed. Otherwise the action
                    // receives Record first and the new snapshot second.
                    if (!ProjectFactory.CompareSections(undoRedo, ViewModel.LEDStripViewModel.Record))
                    {
                        ViewModel.UndoManager.Push(
                            new Normal_LEDStripSection_Action(ViewModel, ViewModel.LEDStripViewModel.Record, undoRedo));
                    }
                }
            }

            ViewModel.LEDStripViewModel.Element = null;
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window == null)
                {
                    return false;
                }

                // CanExecute also captures the event arguments that Execute reads. Any other event
                // type disables the command.
                DataGridCellEditEndingEventArgs = EventArgs as System.Windows.Controls.DataGridCellEditEndingEventArgs;
                if (DataGridCellEditEndingEventArgs == null)
                {
                    return false;
                }

                if (DataGrid == null)
                {
                    DataGrid = DependencyFactory.GetFirstChildOfTypes<LEDStripDataGrid>(Window);
                }

                if (DataGrid == null)
                {
                    return false;
                }

                return Window != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Empty override, so this command cancels no UI edit.
        /// </summary>
        protected override void CancelUiEdit()
        {
        }
    }
}
