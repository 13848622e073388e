/*
 * When a section combo box in the step table gains focus, saves a backup of all steps together
 * with the combo box and its current selected value on the step table view model, so the state
 * before a selection change is kept. CanExecute supplies the combo box from Objects[1] and finds
 * the grid before Execute runs.
 */
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command {
	internal class Section_GotFocusCommand : Abstract_EventArg_WindowCommand {
		protected internal System.Windows.RoutedEventArgs RoutedEventArgs { get; private set; }
		protected internal StepTableDataGrid DataGrid { get; private set; }
		protected internal System.Windows.Controls.ComboBox ComboBox { get; private set; }

		public Section_GotFocusCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override void Execute() {
			if (ViewModel?.StepTableViewModel != null) {
				ViewModel.StepTableViewModel.StepTableRecord = ProjectFactory.BackupSteps(ViewModel.Project.Sentences.Items);
				ViewModel.StepTableViewModel.SectionComboBox = ComboBox;
				// SelectedValue is read now, at focus time, so it holds the value before the user
				// picks a new one.
				ViewModel.StepTableViewModel.SelectedValue = ComboBox.SelectedValue;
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
				// Without a ComboBox in Objects[1] the command stays disabled, which also keeps
				// Execute from reading SelectedValue on a null box.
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
