/*
 * Runs project encoding on a worker task behind a modal progress dialog. Execute disables drop,
 * stops the window's load timer and commits pending UI edits. It then connects the project's
 * ProgressChanged event to the dialog for as long as the dialog is open. The task starts only once
 * the dialog has rendered, shares a CancellationTokenSource with the dialog, and closes the dialog
 * on the UI thread when it ends. ShowDialog blocks until then, after which any recorded encoding
 * error is shown. CanExecute caches the owner window and requires the encode function plus at
 * least one voice section.
 */
using Quaneno.Gui.Wpf;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Core.Collection;
using Quaneno.VoiceEncoder.Core.Factory;
using Quaneno.VoiceEncoder.Gui;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Quaneno.VoiceEncoder.Command
{
    internal class Menu_EncodeCommand : absMenuItemCommand
    {
        internal DefaultForm Window { get; private set; }

        internal Menu_EncodeCommand(ViewModel viewModel) : base(viewModel, Core.MenuItemType.Encode) { }

        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.VoiceSectionViewModel.AllowDrop = false;
                if (!CanExecute(parameter))
                    throw new Exception();
                Window.LoadTimerStop();

                GuiFactory.CancelUiEdit(Window);

                // The same source goes to the dialog and to the task, so a cancel from the dialog
                // and a cancel after a failure both signal one token.
                var cancellationTokenSource = new CancellationTokenSource();

                var progressBarDialog = new ProgressBarDialog(cancellationTokenSource)
                {
                    Title = ViewModel.Commands[MenuItemType.Encode].ToolBarToolTip,
                    Owner = Window,
                    Maximum = 100,
                    Minimum = 0,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ProgressingText = OptionFactory.GetOptionText(ViewModel.VoiceEncoderProject.Info.Chip.Value, BuildStatusTypes.Encode),
                    CanClose = true,
                };
                // Forwards project progress to the dialog. The Closed handler removes it, so later
                // encodes do not update a closed dialog.
                var projectProgressHandler = new EventHandler<ProgressChangedEventArgs>((sender, e) => progressBarDialog.ProgressValueChanged(sender, e));
                this.ViewModel.VoiceEncoderProject.ProgressChanged += projectProgressHandler;

                Exception encodeException = null;
                // Starting the work from ContentRendered ensures the dialog is on screen before
                // progress events arrive and before the task tries to close it.
                progressBarDialog.ContentRendered += (sender, args) =>
                {
                    // Captured on the UI thread and applied to the worker thread, so
                    // culture-dependent text and formatting match the UI.
                    CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
                    var asyncTask = new Task(() =>
                    {

                        try
                        {
                            Thread.CurrentThread.CurrentCulture = currentCulture;
                            Thread.CurrentThread.CurrentUICulture = currentCulture;
                            ViewModel.VoiceEncoderProject.Encode(cancellationTokenSource);
                        }
                        catch (Exception ex)
                        {
                            // On failure the dialog is closed asynchronously and the token is
                            // cancelled; the exception is kept and shown once the dialog closes.
                            if (!cancellationTokenSource.IsCancellationRequested)
                                encodeException = ex;
                            progressBarDialog?.Dispatcher?.BeginInvoke(new System.Action(() =>
                            {
                                progressBarDialog?.EnforceClose();
                            }));
                            cancellationTokenSource?.Cancel();
                        }
                        finally
                        {
                            // Runs synchronously at Send priority on the dialog's thread. This
                            // closes the dialog on both success and failure before the task
                            // finishes.
                            progressBarDialog?.Dispatcher?.Invoke(
                                new System.Action(() =>
                                {
                                    progressBarDialog?.EnforceClose();
                                }), System.Windows.Threading.DispatcherPriority.Send);
                        }
                    }, cancellationTokenSource.Token);
                    asyncTask.Start();
                };

                progressBarDialog.Closed += (sender, args) =>
                {
                    this.ViewModel.VoiceEncoderProject.ProgressChanged -= projectProgressHandler;
                };

                // Blocks until the task or the user closes the dialog. encodeException is read
                // only after this returns.
                progressBarDialog.ShowDialog();

                if (encodeException != null)
                    MessageBoxFactory.ErrorMessageBoxShow(Window, encodeException.Message);

                ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            catch
            {
                // Any exception, including the one thrown for a disabled command, re-enables drop
                // here, because this class does not restore it in finally.
                ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            finally
            {
                Window?.LoadTimerStart();
            }
        }

        public override bool CanExecute(object parameter)
        {
            try
            {
                if (Window == null)
                {
                    Window = parameter as DefaultForm;
                }

                // Enabled when the encode function is on and the project has at least one voice
                // section. Any exception disables it.
                return SetEnabled(ViewModel.Functions.Encode && ViewModel.VoiceEncoderProject.VoiceSection.Count > 0);
            }
            catch
            {
                return SetEnabled(false);
            }
        }
    }
}
