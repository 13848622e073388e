/*
 * Swaps the file of one voice-recognition section after a double-click. CanExecute reads the
 * window and row index from an object array and keeps them, and Execute calls it again with the
 * same parameter before use. Execute pauses the load timer and drag and drop, opens the file
 * dialog in the current file's folder, and writes the chosen path. Before and after snapshots go
 * onto the undo stack only if they differ.
 */
namespace Quaneno.SpiEncoder.Command
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Quaneno.SpiEncoder.Core;
    using Quaneno.SpiEncoder.Factory;
    using Quaneno.SpiEncoder.Gui;

    /// <summary>
    /// Swaps the source file of one voice-recognition row after a double-click, recording the
    /// change on the undo stack only when the section actually differs.
    /// </summary>
    internal class CyberonVoiceRecognitionSection_MouseDoubleClickCommand : Abstract_MenuItemCommand
    {
        /// <summary>
        /// Set only by the first CanExecute call that carries a window, and kept after that.
        /// </summary>
        protected internal Window Window { get; private set; }

        protected internal int ActionIndex { get; private set; }

        internal CyberonVoiceRecognitionSection_MouseDoubleClickCommand(ViewModel viewModel) : base(viewModel, MenuItemType.CyberonVoiceRecognitionSection_MouseDoubleClick)
        {
        }

        public override void Execute(object parameter)
        {
            try
            {
                // A failed check goes to the empty catch, so finally still restores the cursor,
                // timer and drop state.
                if (!this.CanExecute(parameter))
                    throw new Exception();
                Mouse.OverrideCursor = Cursors.Wait;
                this.ViewModel.AllowDrop = false;
                GuiFactory.LoadTimerStop(this.Window);
                GuiFactory.CancelUiEdit(this.Window);
                var openFileDialog = Settings.CyberonVoiceRecognitionFileDialog;
                openFileDialog.Multiselect = false;
                // The index is only checked here for choosing the start folder; an index past the
                // list end fails at the write below and is shown as an error.
                if (ViewModel.Project.CyberonVoiceRecognitionSection.Items.Count > ActionIndex)
                {
                    var target = ViewModel.Project.CyberonVoiceRecognitionSection.Items[ActionIndex];
                    string directory = string.IsNullOrEmpty(target.Path.Value) ? string.Empty : Path.GetDirectoryName(target.Path.Value);
                    // A missing path gives an empty directory, which does not exist, so the dialog
                    // then opens wherever it last was.
                    if (Directory.Exists(directory))
                        openFileDialog.InitialDirectory = directory;
                }
                // Returning here still runs finally, so cancelling the dialog also restores the UI
                // state.
                if (openFileDialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK)
                    return;
                Mouse.OverrideCursor = Cursors.Wait;
                var undoList = ViewModel.Project.CyberonVoiceRecognitionSection.Items.Select(item => new UndoCyberonVoiceRecognitionSection(item)).ToList();
                try
                {
                    var item = ViewModel.Project.CyberonVoiceRecognitionSection.Items[ActionIndex];
                    // Marks the path as a real file before it is set, so the new value is not
                    // taken as virtual.
                    item.IsVirtualPath = false;
                    item.Path.Value = openFileDialog.InvokeDialog.FileName;
                }
                catch (Exception ex)
                {
                    MessageBoxFactory.ErrorMessageBoxShow(ex.Message, MessageBoxButton.OK);
                }
                var redoList = ViewModel.Project.CyberonVoiceRecognitionSection.Items.Select(item => new UndoCyberonVoiceRecognitionSection(item)).ToList();
                // A failed write leaves both snapshots equal, so no undo step is pushed.
                if (!ProjectFactory.CompareSections(undoList, redoList))
                    ViewModel.UndoManager.Push(new Normal_CyberonVoiceRecognitionSection_Action(ViewModel, undoList, redoList));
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
                // Runs on every exit path, so the wait cursor is always cleared.
                Mouse.OverrideCursor = null;
            }
        }

        public override bool CanExecute(object parameter)
        {
            // The parameter is [window, index]; the window is kept from the first call that gives
            // one.
            var parameters = parameter as object[];
            // Anything other than a two-element array disables the command and leaves the stored
            // window and index unchanged.
            if (parameters == null || parameters.Length != 2)
                return SetEnabled(false);
            var window = parameters[0] as Window;
            if (this.Window == null && window == null)
                return this.SetEnabled(false);
            if (this.Window == null)
                this.Window = window;
            // The index is replaced on every call, so Execute works on the row from the latest
            // check.
            this.ActionIndex = (int)parameters[1];
            return this.SetEnabled(ViewModel.Project.CyberonVoiceRecognitionSection.Items.Count != 0);
        }
    }
}
