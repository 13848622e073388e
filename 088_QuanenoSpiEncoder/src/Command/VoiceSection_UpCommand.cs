/*
 * Moves the selected voice sections up one place by pushing a VoiceSection_UpAction onto the undo
 * manager. CanExecute builds the ascending list of selected indices, drops those that are already
 * packed at the top, and enables the command only if some remain for Execute to pass on.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.SpiEncoder.Core;
using Quaneno.Undo;

namespace Quaneno.SpiEncoder.Command {
	internal class VoiceSection_UpCommand : Abstract_Window_MenuItemCommand {
		protected internal System.Windows.Controls.DataGrid DataGrid { get; private set; }
		protected internal List<int> ActionIndex { get; private set; }

		public VoiceSection_UpCommand(ViewModel viewModel) : base(viewModel, MenuItemType.VoiceSection_Up, true) {
		}

		protected override void Execute() {
			// ActionIndex comes from the preceding CanExecute: ascending, with the leading run of
			// top indices removed.
			ViewModel.UndoManager.Push(new VoiceSection_UpAction(ViewModel, ActionIndex));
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
				ActionIndex = ViewModel?.Project == null ? 
					[] : 
					[.. DataGrid?.SelectedItems.OfType<Voice_Section>().Select((item) => ViewModel.Project.VoiceSection.Items.IndexOf(item)).Where((index) => index != -1)];
				ActionIndex.Sort();
				if (ActionIndex.Count == 0) {
					return false;
				}
				// A leading run of indices starting at 0 cannot move up and is removed: [0, 1, 3]
				// becomes [3], [0, 2] becomes [2], and [0, 1] empties the list, which disables the
				// command.
				if (ActionIndex[0] == 0) {
					for (int j = 0; j < ViewModel?.Project?.VoiceSection.Items.Count; j++) {
						if (ActionIndex.Count == 0 || ActionIndex[0] != j) {
							break;
						}
						ActionIndex.RemoveAt(0);
					}
				}
				return ActionIndex.Count != 0;
			} catch {
				return false;
			}
		}
	}
}
