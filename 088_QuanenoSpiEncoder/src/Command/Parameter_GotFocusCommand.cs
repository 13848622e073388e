/*
 * When a parameter text box in the step table gains focus, backs up all steps into StepTableRecord
 * and remembers that text box on the step table view model, giving later edit handling a
 * before-state. CanExecute checks the routed arguments, takes the text box from Objects[1] and
 * finds the grid.
 */
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command {
	internal class Parameter_GotFocusCommand : Abstract_EventArg_WindowCommand {
		protected internal System.Windows.RoutedEventArgs RoutedEventArgs { get; private set; }
		protected internal StepTableDataGrid DataGrid { get; private set; }
		protected internal System.Windows.Controls.TextBox TextBox { get; private set; }

		public Parameter_GotFocusCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override void Execute() {
			if (ViewModel?.StepTableViewModel != null) {
				// The backup is taken at focus time, before any typing, so it holds the steps as
				// they were before this edit.
				ViewModel.StepTableViewModel.StepTableRecord = ProjectFactory.BackupSteps(ViewModel.Project.Sentences.Items);
				ViewModel.StepTableViewModel.ParameterTextBox = TextBox;
			}
		}

		protected override bool CanExecute() {
			try {
				if (Window == null) {
					return false;
				}
				RoutedEventArgs = EventArgs as System.Windows.RoutedEventArgs;
				if (RoutedEventArgs == null) {
					return false;
				}
				// Objects[1] has to be the focused TextBox; otherwise the command is disabled and
				// no backup is taken.
				TextBox = Objects[1] as System.Windows.Controls.TextBox;
				if (TextBox == null) {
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
