/*
 * Offers a list of target sample rates and resamples the current audio through the shared
 * ViewModel while a progress dialog runs. The confirm command asks for a Yes/No confirmation,
 * opens a modal ProgressBarDialog and starts a background task once that dialog has rendered. The
 * task calls Verify, which passes the chosen rate, a progress handler and the cancellation source
 * to ViewModel.ResampleVoice. It then closes the progress dialog and, on the UI thread, either
 * closes the resample window or reports an error. There is no initialization flag here, and the
 * cancel command only closes the window.
 */
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Quaneno.Quick_IO.Gui
{
    public class ResampleViewModel
    {
        public UndoListOption<int> SampleRate { get; } = new UndoListOption<int>
            (3800, true, SampleRateList);

        /// <summary>
        /// Builds a new list on each read. It holds six fixed rates from 48000 to 24000, then 22000
        /// down to 5000 in steps of 500 (35 values), then 3800: 42 entries in descending order.
        /// </summary>
        static List<int> SampleRateList
        {
            get
            {
                var sampleRates = new List<int>
                {
                    48000,
                    44100,
                    36000,
                    32000,
                    28000,
                    24000
                };
                for (int index = 22000; index >= 5000; index -= 500)
                    sampleRates.Add(index);
                sampleRates.Add(3800);
                return sampleRates;
            }
        }

        protected ViewModel ViewModel { get; }
       
        internal ResampleViewModel(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        internal KeyValuePair<bool, ErrorCode> Verify(Window window, IProgressHandler handler, CancellationTokenSource cancellationTokenSource)
        {
            return ViewModel.ResampleVoice(window, handler, cancellationTokenSource, SampleRate.Value);
        }

        internal void Iinitialization()
        {
            // Preselects the file's current rate, which keeps the verify command disabled until a
            // different rate is chosen.
            SampleRate.Value = ViewModel.TelrevanFile.Format.SamplesPerSecond;
        }

        public ICommand CancelCommand => new ResampleCancelCommand(this);
        public ICommand VerifyCommand => new ResampleVerifyCommand(this);

        public class ResampleCancelCommand : ICommands
        {
            protected ResampleViewModel ViewModel { get; }

            public ResampleCancelCommand(ResampleViewModel viewModel)
            {
                ViewModel = viewModel;
            }

            public override void Execute(object parameter)
            {
                if (!(parameter is Window window) || ViewModel is null || window is null)
                    return;
                window.Close();
            }
        }
       
        public class ResampleVerifyCommand : ICommands
        {
            protected ResampleViewModel ViewModel { get; }

            public ResampleVerifyCommand(ResampleViewModel viewModel)
            {
                ViewModel = viewModel;
            }

            public override void Execute(object parameter)
            {
                if (!(parameter is Window window) || ViewModel is null || window is null)
                    return;
                // Any answer other than Yes stops here, before any task or dialog is created.
                if (MessageFactory.MessageBoxShow(ErrorCode.I0001, window, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    return;
                var cancellationTokenSource = new CancellationTokenSource();
                var progressBarDialog = new ProgressBarDialog(cancellationTokenSource)
                {
                    Title = GuiFactory.GetXmlDataProviderString("ResampleTitle"),
                    Owner = window,
                    Maximum = 100,
                    Minimum = 0,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ProgressingText = GuiFactory.GetXmlDataProviderString("ResamplingTitle"),
                    CanClose = true
                };
                // Starting the task in ContentRendered ensures the dialog is on screen before the
                // work begins. ShowDialog then blocks until the task closes the dialog.
                progressBarDialog.ContentRendered += (sender, args) => GenerateTask(window, progressBarDialog, cancellationTokenSource).Start();
                progressBarDialog.ShowDialog();
            }

            protected virtual Task GenerateTask(Window window, ProgressBarDialog progressBarWindow, CancellationTokenSource cancellationTokenSource)
            {
                // The UI thread's culture is captured here and applied inside the task, so code
                // running there uses the same culture as the UI thread.
                var currentCulture = Thread.CurrentThread.CurrentCulture;
                return new Task(() =>
                {
                    Thread.CurrentThread.CurrentCulture = currentCulture;
                    Thread.CurrentThread.CurrentUICulture = currentCulture;
                    var internalProgressHandler = new RelayProgressHandler((progress, state) => progressBarWindow.ProgressValueChanged(state, new ProgressChangedEventArgs(progress, null)));
                    // Progress from the work is scaled into the range 0 to 99, which leaves 100
                    // for the finally block to report when the task ends.
                    var progressHandler = new RangeProgressHandler(new OnceProgressHandler(internalProgressHandler), 0, 99);
                    // Starts as success; a thrown exception is recorded in catch and reported on
                    // its own.
                    var Result = new KeyValuePair<bool, ErrorCode>(true, ErrorCode.I0000);
                    Exception thrownException = null;
                    try
                    {
                         // The progress dialog, not the resample window, is passed as the window
                         // for the resample call.
                         Result = ViewModel.Verify(progressBarWindow, progressHandler, cancellationTokenSource);
                    }
                    catch (Exception ex)
                    {
                        // On an exception, the progress dialog is queued to close and the token is
                        // cancelled. The exception's message is shown in finally.
                        thrownException = ex;
                        progressBarWindow?.Dispatcher?.BeginInvoke(new System.Action(() =>
                        {
                            progressBarWindow?.EnforceClose();
                            window?.UpdateLayout();
                        }), DispatcherPriority.Send);
                        cancellationTokenSource?.Cancel();
                    }
                    finally
                    {
                        // Reported through the unscaled handler, so the bar reaches 100 whatever
                        // the outcome.
                        internalProgressHandler.ProgressChange(100);
                        (progressBarWindow as DispatcherObject).Dispatcher?.Invoke(new System.Action(() => progressBarWindow?.EnforceClose()), DispatcherPriority.Send);
                        // There are three outcomes. An exception shows its message, success closes
                        // the resample window, and a reported failure shows Result.Value together
                        // with the file name.
                        if (thrownException != null)
                            window?.Dispatcher?.Invoke(new System.Action(() =>
                                MessageBox.Show(window, thrownException.Message)),
                                DispatcherPriority.Send);
                        else if (Result.Key)
                            window.Dispatcher?.Invoke(new System.Action(() => window?.Close()), DispatcherPriority.Send);
                        else
                            window?.Dispatcher?.Invoke(new System.Action(() => 
                                MessageFactory.MessageBoxShow(Result.Value, window, MessageBoxButton.OK, Path.GetFileName(ViewModel.ViewModel.TelrevanFile.FilePath))),
                                DispatcherPriority.Send);
                    }
                }, cancellationTokenSource.Token);
            }

            public override bool CanExecute(object parameter)
            {
                // Enabled only when the chosen rate is non-zero and differs from the file's
                // current rate.
                return ViewModel.SampleRate.Value != ViewModel.ViewModel.TelrevanFile.Format.SamplesPerSecond && ViewModel.SampleRate.Value != 0;
            }
        }
    }
}
