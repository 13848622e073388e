/*
 * Runs a device connection job on a background thread and shows its progress in the window's
 * progress bar. CanExecute finds the window's list view and scroll viewer and refuses while the
 * connection is busy. It then decides by chip family whether a usable interface and target are
 * selected, and for UART it parses and stores the baud rate that Execute passes to Connection.Run.
 * Execute subscribes to the project's progress event and runs the job. Afterwards it resets the
 * bar, scrolls the list to the bottom and unsubscribes. Every UI access goes through the window
 * dispatcher at Send priority.
 */
using Quaneno.CALVAVO.Core;
using Quaneno.CALVAVO.Device;
using Quaneno.CALVAVO.Util;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Quaneno.CALVAVO.Commands
{
    internal class RunCommand : AbstractWindowCommand
    {
        protected ListView ListView { get; private set; }

        protected ScrollViewer ScrollViewer { get; private set; }

        /// <summary>
        /// Set only by VerifyBaudRate, so Run gets the value from the latest successful UART check;
        /// it stays 0 if none has succeeded.
        /// </summary>
        protected int BaudRate { get; private set; }

        #region Constructors

        internal RunCommand(ViewModel viewModel) : base(viewModel) { }

        #endregion

        #region Methods

        public override void Execute(object parameter)
        {
            // Rechecking here also refreshes BaudRate and the cached list view just before the job
            // starts.
            if (!this.CanExecute(parameter))
            {
                return;
            }
            var cancellationTokenSource = new CancellationTokenSource();
            #region Execution

            var thread = new Thread(() =>
            {
                //Progress start
                this.Invoke(() =>
                {
                    ViewModel.Project.ProgressChanged += this.UpdatePercentage;
                    ViewModel.Progress.Enabled = true;
                });

                try
                {
                    // Run gets two callbacks: one runs actions on the UI thread and ignores a
                    // TaskCanceledException from that call, and one asks WPF to re-query
                    // CanExecute so command states refresh.
                    ViewModel.Project.Connection.Run(this.BaudRate, cancellationTokenSource.Token, (System.Action action) =>
                    {
                        try
                        {
                            this.Invoke(action);
                        }
                        catch (TaskCanceledException) { }
                    }, () =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
                }
                finally
                {
                    //Progress end
                    this.Invoke(() =>
                    {
                        // Being in finally, the bar is reset and the handler removed even when Run
                        // throws.
                        ViewModel.Progress.Enabled = false;
                        ViewModel.Progress.Value = 0;
                        // The scroll viewer may not have existed when CanExecute ran, so the
                        // lookup is tried again here.
                        this.ScrollViewer ??= GuiUtil.GetFirstChildOfTypes<ScrollViewer>(this.ListView);
                        this.ScrollViewer?.ScrollToBottom();
                        ViewModel.Project.ProgressChanged -= this.UpdatePercentage;
                    });
                }
            });
            thread.Start();
            #endregion
        }

        private void UpdatePercentage(object sender, ProgressChangedEventArgs e)
        {
            this.Invoke(() =>
            {
                ViewModel.Progress.Value = e.ProgressPercentage;
            });
        }

        private void Invoke(System.Action action)
        {
            // Dispatcher.Invoke is synchronous, so the worker thread waits until the UI action has
            // finished.
            this.Window.Dispatcher.Invoke(action, DispatcherPriority.Send);
        }

        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
            {
                return false;
            }
            this.ListView ??= this.Window == null ? null : GuiUtil.GetFirstChildOfTypes<ListView>(this.Window);
            this.ScrollViewer ??= this.ListView == null ? null : GuiUtil.GetFirstChildOfTypes<ScrollViewer>(this.ListView);
            if (this.ListView == null || ViewModel.Project.Connection.IsBusy)
            {
                return false;
            }
            switch (ViewModel.Project.DownloadFile.Family.Value)
            {
                case Quaneno.Core.ChipFamily.NX1:
                    // Since && binds tighter than ||, this means either UART with an enabled port
                    // and a valid baud rate, or Bluetooth with an enabled device.
                    if (ViewModel.Project.Connection.Value == InterfaceType.UART && ViewModel.Project.Connection.Port.Enabled && this.VerifyBaudRate() || ViewModel.Project.Connection.Value == InterfaceType.Bluetooth && ViewModel.Project.Connection.BluetoothDevice.Enabled)
                    {
                        // Example: both options enabled, SPIFlash.Value false and Memory.Value
                        // true give spiFlashSelected 0 and memorySelected 1, so the run is
                        // allowed; an option enabled alone counts as selected whatever its Value.
                        var spiFlashSelected = ViewModel.Project.SPIFlash.Enabled && !(ViewModel.Project.Memory.Enabled && !ViewModel.Project.SPIFlash.Value) ? 1 : 0;
                        var memorySelected = ViewModel.Project.Memory.Enabled && !(ViewModel.Project.SPIFlash.Enabled && !ViewModel.Project.Memory.Value) ? 1 : 0;
                        if (spiFlashSelected + memorySelected > 0)
                        {
                            return true;
                        }
                    }
                    return false;
                case Quaneno.Core.ChipFamily.NY8A:
                    // NY8A needs only a non-null SolsaTiaice value, with no interface or baud-rate
                    // check.
                    return ViewModel.Project.Connection.SolsaTiaice.Value != null;
                default:
                    return false;
            }
        }

        private bool VerifyBaudRate()
        {
            if (!ViewModel.Project.Connection.BaudRate.Enabled || !ViewModel.Project.Connection.BaudRate.Success || string.IsNullOrEmpty(ViewModel.Project.Connection.BaudRate.Value))
            {
                return false;
            }
            // A value that fails to parse leaves the previous BaudRate in place.
            if (!OptionUtil.TryParseDoubleToInteger(ViewModel.Project.Connection.BaudRate.Value, out var baudRate))
            {
                return false;
            }
            this.BaudRate = baudRate;
            return true;
        }
        #endregion
    }
}
