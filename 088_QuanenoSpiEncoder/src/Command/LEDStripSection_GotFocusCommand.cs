/*
 * Records the state of the LED-strip sections when a combo box in that grid gains focus, so the
 * cell-edit-ending command has something to compare against. CanExecute checks that the event
 * arguments are routed ones, takes the combo box from the second command parameter and caches the
 * grid. Execute snapshots the sections into Record on alternate focus events and always stores the
 * combo box as Element.
 */
using System.Linq;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    internal class LEDStripSection_GotFocusCommand : Abstract_EventArg_WindowCommand
    {
        protected internal System.Windows.RoutedEventArgs RoutedEventArgs { get; private set; }
        protected internal LEDStripDataGrid DataGrid { get; private set; } = null;
        protected internal System.Windows.Controls.ComboBox ComboBox { get; private set; }

        public LEDStripSection_GotFocusCommand(ViewModel viewModel) : base(viewModel)
        {
        }

        protected override void Execute()
        {
            if (ViewModel?.LEDStripViewModel != null)
            {
                // When the count is 0, a snapshot is taken and the count becomes 1. Otherwise the
                // count is only decremented. Starting from 0, focus events alternate: the first
                // snapshots, the second resets the count to 0, and the third snapshots again.
                if (ViewModel.LEDStripViewModel.PassGotFocusCount == 0)
                {
                    ViewModel.LEDStripViewModel.Record = ViewModel.Project.LEDStripSection.Items.Select(item => new UndoLEDStripSection(item)).ToList();
                    ViewModel.LEDStripViewModel.PassGotFocusCount++;
                }
                else
                {
                    ViewModel.LEDStripViewModel.PassGotFocusCount--;
                }

                // Element is set on every event, including those that took no snapshot.
                ViewModel.LEDStripViewModel.Element = ComboBox;
            }
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window == null)
                {
                    return false;
                }

                RoutedEventArgs = EventArgs as System.Windows.RoutedEventArgs;
                if (RoutedEventArgs == null)
                {
                    return false;
                }

                // Objects[1] must be the focused combo box. An array shorter than two throws, and
                // the catch turns that into false.
                ComboBox = Objects[1] as System.Windows.Controls.ComboBox;
                if (ComboBox == null)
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
