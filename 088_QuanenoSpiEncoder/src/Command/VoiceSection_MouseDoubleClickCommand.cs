/*
 * Replaces the file of a voice section when its row is double-clicked: the user picks one file,
 * and it is assigned to the section's Path between a backup and a push on the voice-section add
 * command so the change can be undone. The parameter is an array holding the window and the row
 * index; CanExecute stores both, and Execute calls it first. During the run, drag-and-drop, the
 * load timer and UI editing are paused under a wait cursor, and the finally block restores them on
 * every path.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Wpf = Quaneno.Gui.Wpf;

namespace Quaneno.SpiEncoder.Command;

internal class VoiceSection_MouseDoubleClickCommand : Abstract_MenuItemCommand
{
    internal VoiceSection_MouseDoubleClickCommand(ViewModel viewModel) : base(viewModel, MenuItemType.VoiceSection_MouseDoubleClick) { }
    /// <summary>
    /// Set from the first parameter that carries a window and kept for later calls.
    /// </summary>
    protected internal Window Window { get; private set; }
    protected internal int    ActionIndex { get; private set; }

    public override void Execute(object parameter)
    {
        try
        {
            if (!CanExecute(parameter))
            {
                // An invalid parameter throws into the outer catch, which ignores it, so the
                // finally block still restores the UI.
                throw new Exception();
            }

            Mouse.OverrideCursor   = Cursors.Wait;
            ViewModel.AllowDrop = false;
            Window?.LoadTimerStop();
            Window?.CancelUiEdit();

            var voiceFileDialog = Settings.VoiceFileDialog;
            // Single selection, since one section takes one file; the insert commands set the same
            // shared dialog to multi-select.
            voiceFileDialog.Multiselect = false;
            if (ViewModel.Project.VoiceSection.Items.Count > ActionIndex)
            {
                var voice      = ViewModel.Project.VoiceSection.Items[ActionIndex];
                // The dialog opens in the folder of the section's current file if that folder
                // still exists; an empty path yields an empty string, which Directory.Exists
                // rejects.
                var voicePath  = string.IsNullOrEmpty(voice.Path) ? string.Empty : Path.GetDirectoryName(voice.Path);
                if (Directory.Exists(voicePath))
                {
                    voiceFileDialog.InitialDirectory = voicePath;
                }
            }

            if (voiceFileDialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                var voiceSectionAddCommand = ViewModel.GetVoiceSection_AddCommand;
                voiceSectionAddCommand?.BackupSections();

                var voiceSection = ViewModel.Project.VoiceSection.Items[ActionIndex];

                voiceSection.IsVirtualPath = false;
                voiceSection.Path          = voiceFileDialog.InvokeDialog.FileName;

                voiceSectionAddCommand?.PushAction(true);
            }
            catch (Exception e)
            {
                // A failure while loading the chosen file is shown to the user, unlike earlier
                // failures, which the outer catch ignores.
                MessageBoxFactory.ErrorMessageBoxShow(e.Message, MessageBoxButton.OK);
            }
        }
        catch
        {
            // ignored
        }
        finally
        {
            Window?.LoadTimerStart();
            if (ViewModel != null)
            {
                ViewModel.AllowDrop = true;
            }
            Mouse.OverrideCursor = null;
        }
    }

    public override bool CanExecute(object parameter)
    {
        // Anything other than a two-element array disables the command.
        if (parameter is not object[] { Length: 2 })
        {
            return SetEnabled(false);
        }

        var parameterWindow = (parameter as object[])?[0] as Window;
        if (Window == null && parameterWindow == null)
        {
            return SetEnabled(false);
        }

        if (Window == null && parameterWindow != null)
        {
            Window = parameterWindow;
        }

        // The second element must be a boxed int holding the row index.
        ActionIndex = parameter is object[] { Length: 2 } array ? (int)array[1] : 0;

        // Enabled whenever the project has at least one section.
        return SetEnabled(ViewModel.Project.VoiceSection.Items.Count != 0);
    }
}
