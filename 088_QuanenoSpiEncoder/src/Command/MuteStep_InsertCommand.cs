/*
 * Inserts mute steps next to the rows selected in the step table, recorded on the undo manager,
 * and afterwards selects the steps in the list given to the action. The selected steps are
 * collected into ActionStep by CanExecute and consumed by Execute, so the two calls must come in
 * that order.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.SpiEncoder.Core;
using Quaneno.Undo;

namespace Quaneno.SpiEncoder.Command {
	internal class MuteStep_InsertCommand : Abstract_Window_MenuItemCommand {
		protected internal List<Step> ActionStep { get; private set; }
		protected internal System.Windows.Controls.DataGrid DataGrid { get; private set; }

		public MuteStep_InsertCommand(ViewModel viewModel) : base(viewModel, MenuItemType.MuteStep_Insert, true) {
		}

		protected override void Execute() {
			List<Step> actionStep = [];
			// The empty actionStep list is passed in and read back after the push to choose the
			// new selection.
			ViewModel?.UndoManager.Push(new MuteStep_InsertAction(ViewModel, this.ActionStep, actionStep));
			DataGrid?.SelectedItems.Clear();
			foreach (Step step in actionStep) {
				DataGrid?.SelectedItems.Add(step);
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
				ActionStep = [];
				foreach (Step item in DataGrid.SelectedItems.Cast<Step>()) {
					ActionStep.Add(item);
				}
				// Sort then Reverse gives the selected steps in descending order of Step's own
				// comparison.
				ActionStep.Sort();
				ActionStep.Reverse();
				// Needs at least one selected step and room for all of them: with 9 steps and
				// MaxStepCount 10, one selected passes, two fail.
				return ActionStep.Count != 0 &&
					ViewModel?.Project?.Sentences.Items.Count + ActionStep.Count <= ViewModel?.Project?.Sentences.Items.MaxStepCount;
			} catch {
				return false;
			}
		}
	}
}
