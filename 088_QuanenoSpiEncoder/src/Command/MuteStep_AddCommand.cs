/*
 * Appends a mute step as an undoable action and then makes the new last row the only selected row
 * in the step table grid. CanExecute finds the grid and allows the add only while the step count
 * stays within MaxStepCount.
 */
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.SpiEncoder.Core;
using Quaneno.Undo;

namespace Quaneno.SpiEncoder.Command {
	internal class MuteStep_AddCommand : Abstract_Window_MenuItemCommand {
		protected internal System.Windows.Controls.DataGrid DataGrid { get; private set; }

		public MuteStep_AddCommand(ViewModel viewModel) : base(viewModel, MenuItemType.MuteStep_Add, true) {
		}

		protected override void Execute() {
			ViewModel?.UndoManager.Push(new MuteStep_AddAction(ViewModel));
			if (ViewModel?.Project != null) {
				DataGrid?.SelectedItems.Clear();
				// After the push the appended row sits at index Count - 1, and selecting it
				// replaces any earlier selection.
				DataGrid?.SelectedItems.Add(ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1]);
			}
		}

		protected override bool CanExecute() {
			try {
				if (Window == null) {
					return false;
				}
				if (DataGrid == null) {
					DataGrid = DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(Window);
				}
				if (DataGrid == null) {
					return false;
				}
				// For example Count 4 with MaxStepCount 5 allows it, Count 5 refuses; a null
				// project yields false through the lifted comparison.
				return ViewModel?.Project?.Sentences.Items.Count + 1 <= ViewModel?.Project?.Sentences.Items.MaxStepCount;
			} catch {
				return false;
			}
		}
	}
}
