/*
 * Lets the user replace the file path of one LED strip section by double-clicking it and picking a
 * file. CanExecute reads a two-element array holding a Window and a row index, and stores both on
 * the command. Execute runs CanExecute again before doing anything. While the dialog is open, drag
 * and drop, the window's load timer and any cell edit in progress are suspended. The finally block
 * restores the timer, drop and cursor on every exit path, and snapshots of all sections taken
 * before and after the change form the undo entry.
 */
namespace Quaneno.SpiEncoder.Command
{
    using System;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Quaneno.SpiEncoder.Core;
    using Quaneno.SpiEncoder.Factory;
    using Quaneno.SpiEncoder.Gui;

    internal class LEDStripSection_MouseDoubleClickCommand : Abstract_MenuItemCommand
    {
        protected internal Window Window { get; private set; }

        protected internal int ActionIndex { get; private set; }

        internal LEDStripSection_MouseDoubleClickCommand(ViewModel viewModel) : base(viewModel, MenuItemType.LEDStripSection_MouseDoubleClick)
        {
        }

        public override void Execute(object parameter)
        {
            try
            {
                // A failed check throws into the empty catch below, so nothing happens apart from
                // the cleanup in finally.
                if (!this.CanExecute(parameter))
                    throw new Exception();
                Mouse.OverrideCursor = Cursors.Wait;
                this.ViewModel.AllowDrop = false;
                GuiFactory.LoadTimerStop(this.Window);
                GuiFactory.CancelUiEdit(this.Window);
                var openFileDialog = Settings.LEDStripFileDialog;
                openFileDialog.Multiselect = false;
                if (ViewModel.Project.LEDStripSection.Items.Count > ActionIndex)
                {
                    var target = ViewModel.Project.LEDStripSection.Items[ActionIndex];
                    // An empty path gives an empty directory, and Directory.Exists is false for an
                    // empty string, so the dialog keeps whatever initial directory it already had.
                    string directory = string.IsNullOrEmpty(target.Path.Value) ? string.Empty : Path.GetDirectoryName(target.Path.Value);
                    if (Directory.Exists(directory))
                        openFileDialog.InitialDirectory = directory;
                }
                // Any result other than OK returns here, and the finally block still restarts the
                // timer and re-enables drop.
                if (openFileDialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK)
                    return;
                Mouse.OverrideCursor = Cursors.Wait;
                var undoList = ViewModel.Project.LEDStripSection.Items.Select((item) => { return new UndoLEDStripSection(item); }).ToList();
                try
                {
                    // An index past the end of the list, or a failure while setting the path, is
                    // shown in a message box. Execution then goes on to take the redo snapshot.
                    var item = ViewModel.Project.LEDStripSection.Items[ActionIndex];
                    item.IsVirtualPath = false;
                    item.Path.Value = openFileDialog.InvokeDialog.FileName;
                }
                catch (Exception ex)
                {
                    MessageBoxFactory.ErrorMessageBoxShow(ex.Message, MessageBoxButton.OK);
                }
                var redoList = ViewModel.Project.LEDStripSection.Items.Select((item) => { return new UndoLEDStripSection(item); }).ToList();
                // An undo entry holding both snapshots is pushed only when CompareSections returns
                // false for them.
                if (!ProjectFactory.CompareSections(undoList, redoList))
                    ViewModel.UndoManager.Push(new Normal_LEDStripSection_Action(ViewModel, undoList, redoList));
            }
            catch
            {
            }
            finally
            {
                if (Window != null)
                    GuiFactory.LoadTimerStart(Window);
                if (ViewModel != null)
                    ViewModel.AllowDrop = true;
                Mouse.OverrideCursor = null;
            }
        }

        public override bool CanExecute(object parameter)
        {
            var parameters = parameter as object[];
            if (parameters == null || parameters.Length != 2)
                return SetEnabled(false);
            var window = parameters[0] as Window;
            // The first non-null window is kept for the life of the command, and a later parameter
            // with another window does not replace it.
            if (this.Window == null && window == null)
                return this.SetEnabled(false);
            if (this.Window == null && window != null)
                this.Window = window;
            // The second element must be a boxed int; anything else throws an
            // InvalidCastException.
            this.ActionIndex = (int)parameters[1];
            return this.SetEnabled(ViewModel.Project.LEDStripSection.Items.Count != 0);
        }
    }
}
