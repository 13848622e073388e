/*
 * Records an undo step when a cell edit in the voice-recognition section grid is committed.
 * CanExecute runs first, capturing the edit-ending arguments and locating the grid in the window.
 * Execute then snapshots the current section items and compares them with the Record held by the
 * view model, pushing a Normal_CyberonVoiceRecognitionSection_Action only when they differ. It
 * reads shared view-model state, Element and the combo-box/arguments pair stored by the
 * selection-changed command.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.SpiEncoder.Core;
using Quaneno.Undo;

namespace Quaneno.SpiEncoder.Command {
	internal class CyberonVoiceRecognitionSection_CellEditEndingCommand : Abstract_EventArg_WindowCommand {
		protected internal System.Windows.Controls.DataGridCellEditEndingEventArgs DataGridCellEditEndingEventArgs { get; private set; }
		protected internal CyberonVoiceRecognitionDataGrid DataGrid { get; private set; }

		public CyberonVoiceRecognitionSection_CellEditEndingCommand(ViewModel viewModel) : base(viewModel) {
		}

		protected override void Execute() {
			// Only a committed edit counts, and only when the stored selection arguments are
			// present and the stored combo box equals the current Element; a cancelled edit goes
			// straight to clearing Element.
			if (this.DataGridCellEditEndingEventArgs.EditAction == System.Windows.Controls.DataGridEditAction.Commit &&
				this.ViewModel.CyberonVoiceRecognitionViewModel.Element != null &&
				this.ViewModel.CyberonVoiceRecognitionViewModel.SelectionChangedEventArgs.Item2 != null && 
				this.ViewModel.CyberonVoiceRecognitionViewModel.SelectionChangedEventArgs.Item1.Equals(this.ViewModel.CyberonVoiceRecognitionViewModel.Element)) {
				// Each live item is wrapped in an UndoCyberonVoiceRecognitionSection so the
				// after-state has the same shape as Record.
				List<UndoCyberonVoiceRecognitionSection> second = [.. this.ViewModel.Project.CyberonVoiceRecognitionSection.Items.Select((item) => new UndoCyberonVoiceRecognitionSection(item))];
				// When the snapshot matches Record, no undo entry is pushed, so an edit that
				// changed nothing leaves the undo stack as it was.
				if (!ProjectFactory.CompareSections(second, this.ViewModel.CyberonVoiceRecognitionViewModel.Record))
					this.ViewModel.UndoManager.Push(new Normal_CyberonVoiceRecognitionSection_Action(this.ViewModel, this.ViewModel.CyberonVoiceRecognitionViewModel.Record, second));
			}
			// Element is cleared on every path, committed or not, so the next edit does not start
			// from a leftover element.
			this.ViewModel.CyberonVoiceRecognitionViewModel.Element = null;
		}

		protected override bool CanExecute() {
			try {
				if (Window == null) {
					return false;
				}
				DataGridCellEditEndingEventArgs = EventArgs as System.Windows.Controls.DataGridCellEditEndingEventArgs;
				if (DataGridCellEditEndingEventArgs == null) {
					return false;
				}
				if (DataGrid == null) {
					// The grid lookup is cached in the property and retried only while it is still
					// null.
					DataGrid = DependencyFactory.GetFirstChildOfTypes<CyberonVoiceRecognitionDataGrid>(Window);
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
