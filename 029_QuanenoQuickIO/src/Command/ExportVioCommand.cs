/*
 * Exports the loaded file in VIO form through a modal dialog, saving it first through the
 * inherited save step when that is needed. If the file is a raw audio source with unsaved edits,
 * the user is asked (W0002) whether to save. The export dialog opens only when Success ends up
 * true, so declining the prompt ends the command. Each phase turns drag-and-drop off and restores
 * the mouse cursor it found.
 */
using Quaneno.Audio.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Command
{
    internal class ExportVioCommand : SaveCommand
    {
        public ExportVioCommand(ViewModel viewModel) : base(viewModel, MenuItemType.ExportVio) { }

        public override void Execute(object parameter)
        {
            // Reset first, so the dialog opens only when this run sets Success, either in the else
            // branch or through base.Execute.
            Success = false;
            ViewModel.AllowDrop = false;
            var cursor = Mouse.OverrideCursor;
            try
            {
                if (ViewModel.TelrevanFile is AbstractRawAudioSource && ViewModel.Editing.Value)
                {
                    if (MessageFactory.MessageBoxShow(ErrorCode.W0002, FormSingleton.MainForm, MessageBoxButton.YesNo, Path.GetFileName(ViewModel.TelrevanFile.FilePath)) == MessageBoxResult.Yes)
                    {
                        base.Execute(parameter);
                    }
                } else
                {
                    // A file that is not a raw source, or has no pending edits, skips the save
                    // prompt and goes straight to export.
                    Success = true;
                }
            } finally
            {
                ViewModel.AllowDrop = true;
                Mouse.OverrideCursor = cursor;
            }
            if (Success)
            {
                // Second phase: it runs only after the first finally has restored drop and cursor,
                // and it sets up its own guard.
                ViewModel.AllowDrop = false;
                cursor = Mouse.OverrideCursor;
                try
                {
                    ViewModel.Player?.Stop();
                    ViewModel.ExportVioViewModel.Iinitialization(cursor);
                    var dlg = new ExportVioWindow() { Owner = Window, Title = GuiFactory.GetXmlDataProviderString("ExportVIO"), DataContext = ViewModel, ShowInTaskbar = false, WindowStartupLocation = WindowStartupLocation.CenterOwner, ResizeMode = ResizeMode.NoResize };
                    dlg.ShowDialog();
                }
                finally
                {
                    ViewModel.AllowDrop = true;
                    Mouse.OverrideCursor = cursor;
                }
            }
        }

        protected override bool InternalCanExecute(object parameter) => ViewModel.TelrevanFile is not null && ViewModel.TelrevanFile.SampleDatas.Length != 0;
    }
}
