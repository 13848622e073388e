/*
 * Reloads the account data without freezing the window. Execute opens a modal WaitWindow, and once
 * it has rendered, a worker thread set to the view model's culture calls Project.Account.Execute
 * and stores the outcome in _result. The handler polls the thread, calling DoEvents on each pass,
 * and closes the wait window when the thread ends. That lets ShowDialog return, so Execute can
 * report a failure code in a message box. CanExecute captures the owner window and its
 * AccountDataGrid once, and enables the command only while both exist.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

using Quaneno.OTP_Writing_Times.Core;
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Factory;
using Quaneno.OTP_Writing_Times.Gui;

namespace Quaneno.OTP_Writing_Times.Command
{
    internal class Account_ReloadCommand : AbstractMenuItemCommand
    {
        internal Account_ReloadCommand(ViewModel viewModel)
          : base(viewModel, MenuItemType.Reload)
        {
        }

        internal Window? Window { get; private set; }

        internal DataGrid? DataGrid { get; private set; }

        public override void Execute(object? parameter)
        {
            WaitWindow waitWindow = new()
            {
                Owner = Window
            };
            waitWindow.ContentRendered += (object? sender, EventArgs args) =>
            {
                Thread thread = new(new ThreadStart(ReloadExecute))
                {
                    CurrentUICulture = ViewModel.CultureInfo,
                    CurrentCulture = ViewModel.CultureInfo
                };
                thread.Start();
                while (thread.IsAlive)
                {
                    DoEvents();
                }
                waitWindow.Close();
            };
            _ = waitWindow.ShowDialog();
            // _result is read only after ShowDialog returns, which happens once the worker has
            // finished and the handler has closed the wait window; on success nothing more is
            // shown.
            if (!_result!.Item1)
            {
                _ = MessageBoxFactory.MessageBoxShow(Window, _result.Item2);
            }
        }

        private Tuple<bool, ErrorCode>? _result;

        private void ReloadExecute()
        {
            _result = ViewModel.Project.Account.Execute();
        }

        public override bool CanExecute(object? parameter)
        {
            try
            {
                Window ??= parameter as Window;

                DataGrid ??= DependencyFactory.GetFirstChildOfTypes<AccountDataGrid>(Window);

                return SetEnabled((Window is not null) && (DataGrid is not null));
            }
            catch
            {
                return SetEnabled(false);
            }
        }
    }
}
