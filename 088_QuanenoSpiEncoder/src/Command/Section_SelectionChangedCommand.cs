/*
 * Publishes the section combo box and its selection-change arguments to the step table view model
 * as one tuple. CanExecute validates the arguments, takes the combo box from Objects[1] and
 * locates the step table grid; Execute does nothing more, leaving any reaction to code that reads
 * SectionSelectionChangedEventArgs.
 */
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command {
	internal class Section_SelectionChangedCommand : Abstract_EventArg_WindowCommand {
		protected internal System.Windows.Controls.SelectionChangedEventArgs SelectionChangedEventArgs { get; private set; }
		protected internal StepTableDataGrid DataGrid { get; private set; }
		protected internal System.Windows.Controls.ComboBox ComboBox { get; private set; }

		public Section_SelectionChangedCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override void Execute() {
			if (this.ViewModel?.StepTableViewModel != null) {
				// Both values go in one assignment, combo box as Item1 and arguments as Item2, so
				// a reader always gets a matching pair.
				this.ViewModel.StepTableViewModel.SectionSelectionChangedEventArgs = new System.Tuple<System.Windows.Controls.ComboBox, System.Windows.Controls.SelectionChangedEventArgs>(ComboBox, SelectionChangedEventArgs);
			}
		}

		protected override bool CanExecute() {
			try {
				if (Window == null) {
					return false;
				}
				SelectionChangedEventArgs = EventArgs as System.Windows.Controls.SelectionChangedEventArgs;
				if (SelectionChangedEventArgs == null) {
					return false;
				}
				// A sender that is not a ComboBox, or an Objects array too short and caught below,
				// disables the command.
				ComboBox = Objects[1] as System.Windows.Controls.ComboBox;
				if (ComboBox == null) {
					return false;
				}
				if (DataGrid == null) {
					DataGrid = DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(Window);
				}
				if (DataGrid == null) {
					return false;
				}
				return Window != null;
			} catch {
				return false;
			}
		}

		protected override void CancelUiEdit() {
		}
	}
}
