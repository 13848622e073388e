/*
 * Runs a ramp up/down encode over the voice sections currently selected in the GUI, on a worker
 * task behind a modal progress dialog. It follows the same pattern as the encode command. Drop is
 * disabled, the load timer paused and UI edits committed. Project progress is forwarded to the
 * dialog until it closes, and the task starts after the dialog renders and shares a cancellation
 * source with it. After ShowDialog returns, a failure that did not come from cancellation is shown
 * in an error box. CanExecute also requires at least one selected section.
 */
using Quaneno.Gui.Wpf;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Core.Collection;
using Quaneno.VoiceEncoder.Core.Factory;
using Quaneno.VoiceEncoder.Gui;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Quaneno.VoiceEncoder.Command
{
    internal class Menu_RampUpDownCommand : absMenuItemCommand
    {
        internal DefaultForm Window { get; private set; }

        internal Menu_RampUpDownCommand(ViewModel viewModel) : base(viewModel, Core.MenuItemType.RampUpDown) { }

        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.VoiceSectionViewModel.AllowDrop = false;
                if (!CanExecute(parameter))
                    throw new Exception();
                Window.LoadTimerStop();

                GuiFactory.CancelUiEdit(Window);

                // The dialog and the task share this source, so a cancel from either side reaches
                // the same token.
                var cancellationTokenSource = new CancellationTokenSource();

                // The progress text uses the Encode build status, the same one plain encoding
                // uses.
                var progressBarDialog = new ProgressBarDialog(cancellationTokenSource)
                {
                    Title = ViewModel.Commands[MenuItemType.RampUpDown].ToolBarToolTip,
                    Owner = Window,
                    Maximum = 100,
                    Minimum = 0,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ProgressingText = OptionFactory.GetOptionText(ViewModel.VoiceEncoderProject.Info.Chip.Value, BuildStatusTypes.Encode),
                    CanClose = true,
                };
                // The Closed handler below removes it, so the project holds no reference to the
                // dialog after it closes.
                var projectProgressHandler = new EventHandler<ProgressChangedEventArgs>((sender, e) => progressBarDialog.ProgressValueChanged(sender, e));

                this.ViewModel.VoiceEncoderProject.ProgressChanged += projectProgressHandler;

                Exception encodeException = null;
                progressBarDialog.ContentRendered += (sender, args) =>
                {
                    // The UI thread's culture is captured here and copied onto the worker thread
                    // before encoding.
                    CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
                    var asyncTask = new Task(() =>
                    {

                        try
                        {
                            Thread.CurrentThread.CurrentCulture = currentCulture;
                            Thread.CurrentThread.CurrentUICulture = currentCulture;
                            // The selection is read on the worker thread when the task runs, not
                            // when the menu item is clicked. Each selected GUI item is mapped to
                            // its InternalGuiVoiceSection; for example, if sections 1 and 3 of
                            // three are selected, two sections are passed.
                            ViewModel.VoiceEncoderProject.RampUpDownEncode(ViewModel.VoiceSectionViewModel.Project.VoiceSection
                                                                                                                   .Items
                                                                                                                   .Where(item => item.IsSelected.Value)
                                                                                                                   .ToList()
                                                                                                                   .Select(section => section.InternalGuiVoiceSection)
                                                                                                                   .ToList(),
                                                                                                                   cancellationTokenSource);
                        }
                        catch (Exception ex)
                        {
                            // Any exception closes the dialog asynchronously and cancels the
                            // token; the exception is kept and shown once the dialog closes.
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
                            // A synchronous close at Send priority on the dialog's thread. It is
                            // reached on success and failure alike, so ShowDialog always returns.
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

                // Returns once the task or the user has closed the dialog.
                progressBarDialog.ShowDialog();

                if (encodeException != null)
                    MessageBoxFactory.ErrorMessageBoxShow(Window, encodeException.Message);

                ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            catch
            {
                // The catch path also restores drop, because this class does not do it in finally.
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

                // Needs at least one project voice section, the ramp function turned on, and at
                // least one selected GUI item. Any exception disables the command.
                return SetEnabled(ViewModel.VoiceEncoderProject.VoiceSection.Count > 0 &&
                                  ViewModel.Functions.RampUpDown &&
                                  ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Where(item => item.IsSelected.Value)
                                                                                            .Count() >= 1);
            }
            catch
            {
                return SetEnabled(false);
            }
        }

    }
}
