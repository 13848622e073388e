/*
 * Runs beat detection on the current selection behind a cancellable progress dialog, and pushes
 * the resulting action onto the undo stack when it succeeds. Execute builds the modal dialog and
 * starts the work task only once the dialog has rendered. The task runs off the UI thread and
 * reaches the dialog and the main window through their dispatchers. On failure the dialog is
 * closed and, in some cases, error E0018 is shown.
 */
using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Quaneno.Quick_IO.Command
{
    internal class QActionBeatDetectionCommand : AbstractMenuItemCommand
    {
        internal QActionBeatDetectionCommand(ViewModel viewModel) : base(viewModel, MenuItemType.QActionBeatDetection, false) { }

        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.AllowDrop = false;
                // The same source is given to the dialog, which can cancel it, and to the task,
                // which checks its token.
                CancellationTokenSource cancellationTokenSource = new();
                ProgressBarDialog pbw = new(cancellationTokenSource)
                {
                    Title = GuiFactory.GetXmlDataProviderString("QActionwithBeatDetectionTitle"),
                    Owner = Window,
                    Maximum = 100,
                    Minimum = 0,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ProgressingText = GuiFactory.GetXmlDataProviderString("BatchConvertRuningTitle"),
                    CanClose = true
                };
                // Because the task starts in ContentRendered, it cannot report progress or close
                // the dialog before the dialog is on screen. ShowDialog blocks until the task
                // closes the dialog.
                pbw.ContentRendered += (object sender, EventArgs args) => GenerateTask(Window, pbw, cancellationTokenSource).Start();
                pbw.ShowDialog();
            }
            catch (OutOfMemoryException _)
            {
                MessageFactory.MessageBoxShow(ErrorCode.E0013, FormSingleton.MainForm, MessageBoxButton.OK);
            }
            finally
            {
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// Returns a task that has not been started; the caller has to call Start. Because the
        /// token is passed to the Task constructor, a task cancelled before it starts never runs
        /// its body.
        /// </summary>
        protected virtual Task GenerateTask(Window window, ProgressBarDialog progressBarWindow, CancellationTokenSource cancellationTokenSource)
        {
            // The culture is captured on the calling UI thread and applied inside the task, so
            // text formatted during the work uses the same culture as the UI.
            var currentCulture = Thread.CurrentThread.CurrentCulture;
            return new(() =>
            {
                Thread.CurrentThread.CurrentCulture = currentCulture;
                Thread.CurrentThread.CurrentUICulture = currentCulture;
                RelayProgressHandler relayProgressHandler = new((int progress, object state) => progressBarWindow.ProgressValueChanged(state, new ProgressChangedEventArgs(progress, null)));
                // Starts true, so an exception alone does not show E0018; only an Execute that
                // returns false does.
                var result = true;
                // OnceProgressHandler wraps the relay, and the range bounds 0 and 99 leave the
                // value 100 for the finally block to report.
                RangeProgressHandler rangeProgressHandler = new(new OnceProgressHandler(relayProgressHandler), 0, 99);
                try
                {
                    var qActionBeatDetectionAction = new QActionBeatDetectionAction(ViewModel);
                    result = qActionBeatDetectionAction.Execute(cancellationTokenSource.Token, rangeProgressHandler);
                    if (result) ViewModel.UndoManager.Push(qActionBeatDetectionAction);
                }
                catch
                {
                    progressBarWindow?.Dispatcher?.BeginInvoke(new System.Action(() =>
                    {
                        progressBarWindow?.EnforceClose();
                        window?.UpdateLayout();
                    }), DispatcherPriority.Send);
                    cancellationTokenSource?.Cancel();
                }
                finally
                {
                    // Every path reports 100 and closes the dialog synchronously, so after an
                    // error EnforceClose is invoked a second time.
                    relayProgressHandler.ProgressChange(100);
                    progressBarWindow.Dispatcher?.Invoke(new System.Action(() =>
                    {
                        progressBarWindow?.EnforceClose();
                    }), DispatcherPriority.Send);
                    // The E0018 message is raised on the main window's dispatcher and waits there,
                    // owned by the window argument.
                    if (!result) Window?.Dispatcher?.Invoke(new System.Action(() =>
                    {
                        MessageFactory.MessageBoxShow(ErrorCode.E0018, window, MessageBoxButton.OK);
                    }), DispatcherPriority.Send);
                }
            }, cancellationTokenSource.Token);
        }

        /// <summary>
        /// Needs more than 512 samples and a selection that is not empty.
        /// </summary>
        protected override bool InternalCanExecute(object parameter) =>
            ViewModel.TelrevanFile is not null &&
            ViewModel.TelrevanFile.SampleDatas.Length > 512 &&
            ViewModel.Selected.Length != 0;
    }
}
