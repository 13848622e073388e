using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command {
	/// <summary>
	/// Records which combo box changed selection, so the cell-edit-ending command can check that
	/// the committed edit belongs to that combo box.
	/// </summary>
	internal class LEDStripSection_SelectionChangedCommand : Abstract_EventArg_WindowCommand {
		protected internal System.Windows.Controls.SelectionChangedEventArgs SelectionChangedEventArgs { get; private set; }
		protected internal LEDStripDataGrid DataGrid { get; private set; }
		protected internal System.Windows.Controls.ComboBox ComboBox { get; private set; }

		public LEDStripSection_SelectionChangedCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override void Execute() {
			if (this.ViewModel?.LEDStripViewModel != null) {
				// The pair is stored as a tuple so that the control and its event are read
				// together when the edit ends.
				this.ViewModel.LEDStripViewModel.SelectionChangedEventArgs = new System.Tuple<System.Windows.Controls.ComboBox, System.Windows.Controls.SelectionChangedEventArgs>(ComboBox, SelectionChangedEventArgs);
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
				// The sender control is expected at the second position of the command arguments;
				// any other type disables the command.
				ComboBox = Objects[1] as System.Windows.Controls.ComboBox;
				if (ComboBox == null) {
					return false;
				}
				if (DataGrid == null) {
					DataGrid = DependencyFactory.GetFirstChildOfTypes<LEDStripDataGrid>(Window);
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
