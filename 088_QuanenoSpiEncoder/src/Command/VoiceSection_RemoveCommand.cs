/*
 * Removes the voice sections selected in the voice grid, with undo handled through the
 * voice-section add command. Execute has that command back up the sections, removes each selected
 * index from the project, then has it push the action; CanExecute turns the selection into indices
 * beforehand.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.SpiEncoder.Core;
using Quaneno.Undo;

namespace Quaneno.SpiEncoder.Command {
	internal class VoiceSection_RemoveCommand : Abstract_Window_MenuItemCommand {
		protected internal System.Windows.Controls.DataGrid DataGrid { get; private set; }
		protected List<int> ActionIndex { get; private set; }

		public VoiceSection_RemoveCommand(ViewModel viewModel) : base(viewModel, MenuItemType.VoiceSection_Remove, true) {
		}

		protected override void Execute() {
			IVoiceSection_AddCommand command = ViewModel.GetVoiceSection_AddCommand;
			// The backup comes before any removal so it reflects the sections as they were.
			command?.BackupSections();
			DataGrid?.SelectedItems.Clear();
			// Indices arrive in descending order, so removing one never shifts those still to go:
			// [4, 1] removes 4, then 1.
			foreach (int index in ActionIndex) {
				ViewModel?.Project?.RemoveVoiceSection(index);
			}
			command?.PushAction(true);
		}

		protected override bool CanExecute() {
			try {
				if (Window == null) {
					return false;
				}
				if (DataGrid == null) {
					DataGrid = DependencyFactory.GetFirstChildOfTypes<VoiceDataGrid>(Window);
				}
				if (DataGrid == null) {
					return false;
				}
				// Selected items not found in the project list give -1 and are dropped; a null
				// project yields an empty list, which disables the command.
				ActionIndex = ViewModel?.Project == null ?
					[] :
					[.. DataGrid?.SelectedItems.Cast<Voice_Section>().Select((item) => ViewModel.Project.VoiceSection.Items.IndexOf(item)).Where((index) => index != -1)];
				ActionIndex.Sort();
				ActionIndex.Reverse();
				return ActionIndex.Count != 0;
			} catch {
				return false;
			}
		}
	}
}
