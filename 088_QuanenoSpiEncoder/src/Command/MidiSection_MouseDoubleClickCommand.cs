/*
 * Replaces the MIDI file of one row after a double-click on the music grid. CanExecute takes
 * [window, row index] and remembers both, and Execute calls it again first. Execute then pauses
 * the window's reload timer, lets the user pick one file, and sets the row's Path between two
 * snapshots of the sections. A Normal_MidiSection_Action goes on the undo stack only when the
 * snapshots differ. The finally block always restores the cursor, drop support and the timer.
 */
namespace Quaneno.SpiEncoder.Command
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Input;
    using Quaneno.SpiEncoder.Core;
    using Quaneno.SpiEncoder.Factory;
    using Quaneno.SpiEncoder.Gui;

    /// <summary>
    /// Swaps the MIDI file of one music row after a double-click, recording the change on the undo
    /// stack only when the sections actually differ.
    /// </summary>
    internal class MidiSection_MouseDoubleClickCommand : Abstract_MenuItemCommand
    {
        protected internal Window Window { get; private set; }

        /// <summary>
        /// Row index from the latest CanExecute, which does not check it against the list; an index
        /// past the end makes the Path assignment throw, and that exception is caught and shown as
        /// a message.
        /// </summary>
        protected internal int ActionIndex { get; private set; }

        internal MidiSection_MouseDoubleClickCommand(ViewModel viewModel) : base(viewModel, MenuItemType.MidiSection_MouseDoubleClick)
        {
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The thrown exception ends in the empty catch below, so a bad parameter does
                // nothing visible; the finally block still runs.
                if (!this.CanExecute(parameter))
                    throw new Exception();
                Mouse.OverrideCursor = Cursors.Wait;
                this.ViewModel.AllowDrop = false;
                GuiFactory.LoadTimerStop(this.Window);
                GuiFactory.CancelUiEdit(this.Window);
                var openFileDialog = Settings.MidiFileDialog;
                openFileDialog.Multiselect = false;
                // The dialog opens in the current file's folder only when the row still exists and
                // the folder does.
                if (ViewModel.Project.MidiSection.Items.Count > ActionIndex)
                {
                    var target = ViewModel.Project.MidiSection.Items[ActionIndex];
                    string directory = string.IsNullOrEmpty(target.Path) ? string.Empty : Path.GetDirectoryName(target.Path);
                    if (Directory.Exists(directory))
                        openFileDialog.InitialDirectory = directory;
                }
                // Cancelling the dialog returns here, and the finally block still undoes the
                // cursor, drop and timer changes.
                if (openFileDialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK)
                    return;
                Mouse.OverrideCursor = Cursors.Wait;
                var action = new Normal_MidiSection_Action(ViewModel);
                // Snapshots are taken before and after the change; when CompareSections reports no
                // difference, for example because setting Path failed or picked the same file,
                // nothing is pushed.
                action.BackupUndoSections();
                try
                {
                    ViewModel.Project.MidiSection.Items[ActionIndex].Path = openFileDialog.InvokeDialog.FileName;
                }
                catch (Exception ex)
                {
                    MessageBoxFactory.ErrorMessageBoxShow(ex.Message, MessageBoxButton.OK);
                }
                action.BackupRedoSections();
                if (!action.CompareSections())
                    ViewModel.UndoManager.Push(action);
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
            // The parameter is [window, index]; the window is kept from the first call that gives
            // one.
            var parameters = parameter as object[];
            if (parameters == null || parameters.Length != 2)
                return SetEnabled(false);
            var window = parameters[0] as Window;
            if (this.Window == null && window == null)
                return this.SetEnabled(false);
            if (this.Window == null)
                this.Window = window;
            // The cast unboxes, so it throws InvalidCastException when the second element is not a
            // boxed int.
            this.ActionIndex = (int)parameters[1];
            // Enabled whenever the music list has any row; the index itself is not checked here.
            return this.SetEnabled(ViewModel.Project.MidiSection.Items.Count != 0);
        }
    }
}
