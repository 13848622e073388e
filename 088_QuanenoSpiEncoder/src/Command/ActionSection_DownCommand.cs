/*
 * Moves the selected action sections one place down through an undoable action. CanExecute finds
 * the action grid in the window, turns its selection into indices sorted from highest to lowest,
 * and drops any block already at the bottom. Execute pushes those stored indices, so it relies on
 * CanExecute having run first.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using System.Windows.Controls;
namespace Quaneno.SpiEncoder.Command {
    internal class ActionSection_DownCommand : Abstract_Window_MenuItemCommand {
        protected internal DataGrid DataGrid {
            get; private set;
        }
        protected internal List<int> ActionIndex {
            get; private set;
        }
        public ActionSection_DownCommand(ViewModel viewModel) :
            base(viewModel, MenuItemType.ActionSection_Down, true) {
        }
        protected override void Execute() {
            this.ViewModel.UndoManager.Push(new ActionSection_DownAction(this.ViewModel, ActionIndex));
        }
        protected override bool CanExecute() {
            try {
                if (Window == null) {
                    return false;
                }
                // The grid is looked up once and cached, and later calls reuse it.
                DataGrid ??= DependencyFactory.GetFirstChildOfTypes<ActionDataGrid>(Window);
                if (DataGrid == null) {
                    return false;
                }
                // Selected items not found in the section (IndexOf gives -1) are discarded.
                ActionIndex = (ViewModel?.Project == null ? new List<int>() :
                    DataGrid?.SelectedItems.OfType<Action_Section>().Select(item => ViewModel.Project.ActionSection.Items.IndexOf(item)).Where(index => index != -1).ToList())!;
                ActionIndex.Sort();
                ActionIndex.Reverse();
                if (ActionIndex.Count == 0) {
                    return false;
                }
                // Rows already at the end cannot move, so the contiguous run ending at the last
                // index is removed. With 5 items and selection {1,3,4}, the list [4,3,1] loses 4
                // and 3 and stops at 1, leaving [1]. Selection {2,3,4} empties the list and
                // disables the command.
                if (ActionIndex[0] == ViewModel?.Project?.ActionSection.Items.Count - 1) {
                    for (int i = ViewModel?.Project?.ActionSection.Items.Count - 1 ?? 0; i >= 0; --i) {
                        if (ActionIndex.Count == 0 || ActionIndex[0] != i) {
                            break;
                        }
                        ActionIndex.RemoveAt(0);
                    }
                }
                return ActionIndex.Count > 0;
            }
            catch {
                return false;
            }
        }
    }
}
