/*
 * Commands behind the user-defined section table: a double-click re-points one row's file through
 * an open dialog, New opens a modal generation form, and Remove, Remove All and Up push actions
 * onto the view model's undo manager. Each command's CanExecute caches the window, grid or form it
 * needs. For the double-click, Remove and Up commands it also stores the row indices that Execute
 * then uses, so Execute relies on a CanExecute call having run first. The double-click and New
 * commands stop the window's load timer and turn off drag-and-drop while they run, and restore
 * both in finally.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.SpiEncoder.Command {

    internal class UserDefinedSection_MouseDoubleClickCommand : Abstract_MenuItemCommand {

        protected internal Window? Window { get; private set; }

        protected internal Int32 ActionIndex { get; private set; }

        internal UserDefinedSection_MouseDoubleClickCommand(ViewModel viewModel) : base(viewModel, MenuItemType.UserDefinedSection_MouseDoubleClick) { }

        /// <summary>
        /// Calls CanExecute itself to read the window and row index from the parameter; a disabled
        /// state throws into the outer catch, so the finally block still runs.
        /// </summary>
        public override void Execute(Object? parameter) {

            try {
                if (!this.CanExecute(parameter)) {
                    throw new Exception();
                }

                Mouse.OverrideCursor = Cursors.Wait;
                ViewModel.AllowDrop = false;

                GuiFactory.LoadTimerStop(Window!);
                GuiFactory.CancelUiEdit(Window!);

                InvokerOpenFileDialog dialog = Settings.UserDefinedFileDialog;
                // The dialog opens in the folder of the row's current path when the row and that
                // folder exist; an empty path gives an empty directory, which fails
                // Directory.Exists, so the dialog keeps its own folder.
                if (ViewModel.Project!.UserDefinedSection.Items.Count > ActionIndex) {
                    Abstract_UserDefined_Section<UserDefined_Section> section = ViewModel.Project!.UserDefinedSection.Items[ActionIndex];

                    String directory = String.IsNullOrEmpty(section.Path.Value) ? String.Empty : Path.GetDirectoryName(section.Path.Value)!;
                    if (Directory.Exists(directory)) {
                        dialog.InitialDirectory = directory;
                    }
                }

                dialog.Multiselect = false;
                if (dialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK) {
                    return;
                }

                Mouse.OverrideCursor = Cursors.Wait;

                // All rows are snapshotted before and after the change so one action holds both
                // states of the whole collection.
                List<UndoUserDefinedSection> 収録前 = ViewModel.Project.UserDefinedSection.Items.Select((item) => {
                    return new UndoUserDefinedSection(item);
                }).ToList(); // 例外前の状態を収録

                // An exception is reported, not rethrown, so the after-snapshot is still taken; if
                // IsVirtualPath was cleared before Path rejected the name, the snapshots differ
                // and that partial change is still pushed.
                try {
                    ViewModel.Project.UserDefinedSection.Items[ActionIndex].IsVirtualPath = false;
                    ViewModel.Project.UserDefinedSection.Items[ActionIndex].Path.Value = dialog.InvokeDialog.FileName;
                } catch (Exception e) {
                    MessageBoxFactory.ErrorMessageBoxShow(e.Message, MessageBoxButton.OK);
                }

                List<UndoUserDefinedSection> 収録後 = ViewModel.Project.UserDefinedSection.Items.Select((item) => {
                    return new UndoUserDefinedSection(item);
                }).ToList(); // 例外後の状態を収録

                // Nothing is pushed when the snapshots compare equal, as when the path was
                // rejected before anything changed.
                if (!ProjectFactory.CompareSections(収録前, 収録後)) {
                    ViewModel.UndoManager.Push(new Normal_UserDefinedSection_Action(ViewModel, 収録前, 収録後));
                }

                return;
            } catch {
                return;
            } finally {
                if (Window is not null) {
                    GuiFactory.LoadTimerStart(Window);
                }

                if (ViewModel is not null) {
                    ViewModel.AllowDrop = true;
                }
                Mouse.OverrideCursor = null;
            }
        }

        public override Boolean CanExecute(Object? parameter) {
            // The parameter must be a two-element object array holding a Window and a boxed Int32
            // row index; anything else, including null, disables the command.
            Object[] args = ((parameter as Object[])!);
            if (args == null || args.Length != 2) {
                return this.SetEnabled(false);
            }

            // Only the first non-null window is cached; later calls keep it even when they pass
            // another window or null.
            Window? window = (args[0] as Window)!;
            if (Window == null && window == null) {
                return this.SetEnabled(false);
            } else if (Window == null && window != null) {
                Window = window;
            }
            ActionIndex = (Int32)args[1];

            return this.SetEnabled(ViewModel.Project!.UserDefinedSection.Items.Count != 0);
        }
    }

    internal class UserDefinedSection_NewCommand : Abstract_Window_MenuItemCommand {

        internal DefaultForm? DefaultForm { get; private set; }

        internal UserDefinedSection_NewCommand(ViewModel viewModel) : base(viewModel, MenuItemType.UserDefinedSection_New, true) { }

        protected override void Execute() {

            try {

                this.ViewModel.AllowDrop = false;
                Mouse.OverrideCursor = Cursors.Wait;
                if (!this.CanExecute()) {
                    throw new Exception();
                }

                this.DefaultForm!.LoadTimerStop();

                this.ViewModel.UserDefinedFileGenerateViewModel.OptionInitialization();

                UserDefinedFileGenerateForm form = new UserDefinedFileGenerateForm();
                form.DataContext = ViewModel;
                form.Owner = this.Window;
                form.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                // The wait cursor is cleared so the modal form is not shown under it;
                // drag-and-drop stays off until the form closes.
                Mouse.OverrideCursor = null;
                form.ShowDialog();

                this.ViewModel.AllowDrop = true;
                return;
            } catch {
                Mouse.OverrideCursor = null;
                this.ViewModel.AllowDrop = true;
                return;
            } finally {

                DefaultForm?.LoadTimerStart();
            }
        }

        /// <summary>
        /// Enabled only when the window is a DefaultForm, a project is open and the row count is
        /// below the section's Max: with Max 4, three rows enable it and four do not.
        /// </summary>
        protected override Boolean CanExecute() {

            if (this.Window is not null) {
                this.DefaultForm = (this.Window as DefaultForm);
            }
            if (DefaultForm is not null) {
                if (ViewModel?.ProjectStatus?.HaveProject == true) {
                    Int32? count = ViewModel?.Project?.UserDefinedSection.Items.Count;
                    Int32? max = ViewModel?.Project?.UserDefinedSection.Max;
                    return count < max && count is not null && max is not null;
                }
            }
            return false;
        }
    }

    internal class UserDefinedSection_RemoveAllCommand : Abstract_Window_MenuItemCommand {

        protected internal DataGrid? DataGrid { get; private set; }

        public UserDefinedSection_RemoveAllCommand(ViewModel viewModel) : base(viewModel, MenuItemType.UserDefinedSection_RemoveAll, true) { }

        protected override void Execute() {
            this.DataGrid!.SelectedItems.Clear();
            this.ViewModel.UndoManager.Push(new UserDefinedSection_RemoveAllAction(this.ViewModel));
        }

        /// <summary>
        /// The grid is found once, as the window's first UserDefinedDataGrid child, and reused; the
        /// command is enabled when it exists and the project has at least one row.
        /// </summary>
        protected override Boolean CanExecute() {
            try {
                if (this.Window == null) {
                    return false;
                }
                if (this.DataGrid == null) {
                    this.DataGrid = this.Window.GetFirstChildOfTypes<UserDefinedDataGrid>();
                }
                if (this.DataGrid == null) {
                    return false;
                }

                return ((this.ViewModel?.Project?.UserDefinedSection.Items.Count ?? 0) == 0) == false;
            } catch {
                return false;
            }
        }
    }

    internal class UserDefinedSection_RemoveCommand : Abstract_Window_MenuItemCommand {

        protected internal DataGrid? DataGrid { get; private set; }

        protected List<Int32> ActionIndex { get; private set; }

        public UserDefinedSection_RemoveCommand(ViewModel viewModel) : base(viewModel, MenuItemType.UserDefinedSection_Remove, true) { }

        /// <summary>
        /// Removes the indices computed by the latest CanExecute, matching the selection at that
        /// moment.
        /// </summary>
        protected override void Execute() {
            this.DataGrid!.SelectedItems.Clear();
            this.ViewModel.UndoManager.Push(new UserDefinedSection_RemoveAction(this.ViewModel, this.ActionIndex));
        }

        protected override Boolean CanExecute() {
            try {
                if (this.Window == null) {
                    return false;
                }
                if (this.DataGrid == null) {
                    this.DataGrid = this.Window.GetFirstChildOfTypes<UserDefinedDataGrid>();
                }
                if (this.DataGrid == null) {
                    return false;
                }

                // Maps each selected row to its position in the project's list, dropping items
                // IndexOf cannot find (-1); a selected item that is not a UserDefined_Section
                // makes Cast throw, which the catch turns into false.
                this.ActionIndex = ViewModel?.Project is null ? new List<Int32>() :
                    this.DataGrid?.SelectedItems.Cast<UserDefined_Section>().Select(item => this.ViewModel.Project.UserDefinedSection.Items.IndexOf(item)).Where(index => index != -1)!.ToList()!;
                // Sorted descending, e.g. a selection at 4, 1, 2 becomes 4, 2, 1, so removing in
                // this order never shifts a row still to be removed.
                ActionIndex.Sort();
                ActionIndex.Reverse();
                return ActionIndex.Count != 0;
            } catch {
                return false;
            }
        }
    }

    internal class UserDefinedSection_UpCommand : Abstract_Window_MenuItemCommand {

        protected internal DataGrid? DataGrid { get; private set; }

        protected internal List<Int32>? ActionIndex { get; private set; }

        public UserDefinedSection_UpCommand(ViewModel viewModel) : base(viewModel, MenuItemType.UserDefinedSection_Up, true) { }

        protected override void Execute() {
            this.ViewModel.UndoManager.Push(new UserDefinedSection_UpAction(this.ViewModel, this.ActionIndex!));
        }

        protected override Boolean CanExecute() {
            try {
                if (this.Window == null) {
                    return false;
                }
                if (this.DataGrid == null) {
                    this.DataGrid = this.Window.GetFirstChildOfTypes<UserDefinedDataGrid>();
                }
                if (this.DataGrid == null) {
                    return false;
                }

                this.ActionIndex = ViewModel.Project is null ? new List<Int32>() :
                    this.DataGrid?.SelectedItems.Cast<UserDefined_Section>().Select(item => this.ViewModel.Project.UserDefinedSection.Items.IndexOf(item)).Where(index => index != -1)!.ToList()!;
                ActionIndex.Sort();

                if (ActionIndex.Count == 0) { 
                    return false; 
                }

                // Rows in an unbroken run from the top cannot move up, so that run is dropped:
                // selection 0, 1, 3 leaves 3, while 0, 1 leaves nothing and disables the command;
                // the loop stops at the first gap.
                if (ActionIndex[0] == 0) {

                    for (Int32 i = 0; i < (ViewModel?.Project?.UserDefinedSection.Items.Count ?? 0); i++) {
                        if (ActionIndex.Count == 0 || ActionIndex[0] != i) {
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
