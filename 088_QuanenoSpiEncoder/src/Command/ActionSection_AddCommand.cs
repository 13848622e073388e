/*
 * Lets the user pick one or more action files and adds them to the project's action section
 * through an undoable action, while a modal progress dialog tracks the work. Execute shows the
 * file dialog, builds the progress dialog and runs the add on a background task that reports
 * progress to the dialog's dispatcher. The task starts only once the dialog has rendered. Messages
 * collected in a shared list during the add are shown in a separate window after the progress
 * dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Core;
using Quaneno.Gui;
using Quaneno.Gui.Wpf;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Tools;
using Quaneno.Undo;
using System.Windows.Forms;
using System.Windows.Threading;

namespace Quaneno.SpiEncoder.Command {
    internal class ActionSection_AddCommand : Abstract_Window_MenuItemCommand {
        public ActionSection_AddCommand(ViewModel viewModel) :
            base(viewModel, MenuItemType.ActionSection_Add, true) {
        }
        protected override void Execute() {
            var invoker = Settings.ActionFileDialog;
            invoker.Title = this.ViewModel.Commands[this.MenuItemType].Title;
            invoker.Multiselect = true;
            this.ViewModel.ProjectStatus.InitializationDirectory(invoker);
            // Cancelling or closing the file dialog returns here and leaves the project untouched.
            if (invoker.Invoke(Settings.GetWpf32Window) != DialogResult.OK) {
                return;
            }
            var cancellationTokenSource = new CancellationTokenSource();
            ProgressBarDialog progressBarDialog = new ProgressBarDialog(cancellationTokenSource) {
                Title = this.ViewModel.Commands[this.MenuItemType].Title,
                Owner = Window,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                ProgressingText = this.ViewModel.Commands[this.MenuItemType].ToolBarToolTip,
                CanClose = true
            };
            // Progress arrives from the background task, so each report is invoked synchronously
            // on the dialog's dispatcher at Send priority before the task continues.
            OnceProgressHandler handler = new OnceProgressHandler(new RelayProgressHandler((progress, state) => {
                progressBarDialog.Dispatcher?.Invoke(() => {
                    progressBarDialog.ProgressValueChanged(this, new System.ComponentModel.ProgressChangedEventArgs(progress, state));
                }, DispatcherPriority.Send);
            }));
            var messages = new List<SpiEncoderMessage>();
            // The caller's culture is captured here and applied to the worker thread, so text
            // produced there, such as error messages, uses the same culture as the UI.
            var culture = Thread.CurrentThread.CurrentCulture;
            var task = new Task(() => {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;
                try {
                    // The add reports into 0–99 of the bar through the range handler, and the
                    // finally block sets the bar to 100 whether the add finishes or throws.
                    try { AddAction(invoker.InvokeDialog.FileNames, -1, new RangeProgressHandler(handler, 0, 99), cancellationTokenSource, Window, messages); }
                    finally { handler.ProgressChange(100); }
                    // A cancel from the dialog is turned into an exception so it takes the same
                    // path as a failure: the dialog is closed and the message is shown.
                    if (cancellationTokenSource.Token.IsCancellationRequested) {
                        throw new Exception(MessageFactory.GetMaessage(ErrorCode.DrugAndDrop_EnoughOrCancel));
                    }
                    progressBarDialog.Dispatcher?.Invoke(() => { progressBarDialog?.EnforceClose(); }, DispatcherPriority.Send);
                }
                catch (Exception ex) {
                    // BeginInvoke queues the close and the message box on the UI thread without
                    // blocking the worker, and the token is then cancelled.
                    progressBarDialog?.Dispatcher?.BeginInvoke(new System.Action(() => {
                        progressBarDialog?.EnforceClose();
                        var window = this.Window;
                        if (window != null) {
                            MessageBoxFactory.ErrorMessageBoxShow(window, ex.Message);
                        }
                        Window?.UpdateLayout();
                    }), DispatcherPriority.Send);
                    cancellationTokenSource?.Cancel();
                }
            }, cancellationTokenSource.Token);
            // Starting the task on ContentRendered means the dialog is on screen before progress
            // reports reach its dispatcher. ShowDialog then blocks until one of the EnforceClose
            // calls ends it.
            progressBarDialog.ContentRendered += delegate (object sender, EventArgs args) {
                task.Start();
            };
            progressBarDialog?.ShowDialog();
            // The list is filled by the add on the worker thread and is read only after ShowDialog
            // has returned.
            if (messages.Count > 0) {
                NormalMessageWindow normalMessageWindow = new NormalMessageWindow() {
                    Title = "SPI_Encoder",
                    Icon = this.Window.Icon,
                    ItemsSource = messages,
                    Owner = this.Window,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                };
                normalMessageWindow.ShowDialog();
            }
        }
        internal void AddAction(string[] files, int offset, IProgressHandler handler, CancellationTokenSource cancellationTokenSource,
            System.Windows.Window mainWindow, List<SpiEncoderMessage> messages) {
            // Pushing onto the undo manager makes the add undoable; the file names, offset,
            // handler, token, window and message list go to the action as given.
            this.ViewModel.UndoManager.Push(new ActionSection_AddAction(this.ViewModel, files, offset, handler, cancellationTokenSource, mainWindow, messages));
        }
        protected override bool CanExecute() {
            // If the project is null the lifted comparison is false, and any exception also yields
            // false, so the command is disabled once the section holds Max items.
            try { return Window != null && (ViewModel?.Project?.ActionSection.Items.Count < ViewModel?.Project?.ActionSection.Max); } catch { return false; }
        }
    }
}
