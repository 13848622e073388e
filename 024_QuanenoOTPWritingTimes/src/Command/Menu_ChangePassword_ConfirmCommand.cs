/*
 * Confirms a password change from the dialog opened through the menu.
 * Project.Info.ChangePassword(false) runs on a worker thread set to the view model's culture,
 * while a modal WaitWindow stays open until the thread ends. The result's message is then shown
 * through the window's dispatcher. The dialog closes only when the change succeeded, so a failure
 * leaves it open for another try.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

using Quaneno.OTP_Writing_Times.Core;
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Factory;
using Quaneno.OTP_Writing_Times.Gui;

namespace Quaneno.OTP_Writing_Times.Command
{
    internal class Menu_ChangePassword_ConfirmCommand : AbstractMenuItemCommand
    {
        internal Menu_ChangePassword_ConfirmCommand(ViewModel viewModel)
          : base(viewModel, MenuItemType.MenuChangePasswordConfirm)
        {
        }

        internal Window? Window { get; private set; }

        public override void Execute(object? parameter)
        {
            WaitWindow waitWindow = new()
            {
                Owner = Window
            };
            waitWindow.ContentRendered += (object? sender, EventArgs args) =>
            {
                Thread thread = new(new ThreadStart(ChangePassword))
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
            Window!.Dispatcher.BeginInvoke(() =>
            {
                _ = MessageBoxFactory.MessageBoxShow(Window, result.Item2);
                if (result.Item1)
                {
                    Window.Close();
                }
            },
            DispatcherPriority.Send);
        }

        private Tuple<bool, ErrorCode>? result;

        private void ChangePassword()
        {
            result = ViewModel.Project.Info.ChangePassword(false);
        }

        public override bool CanExecute(object? parameter)
        {
            try
            {
                // Unlike the login variant, the stored window is replaced whenever it is missing
                // or no longer active, so a dialog opened later is picked up. If the parameter is
                // then not a Window, Window becomes null and the command disables.
                if (((Window is null) || !Window.IsActive))
                {
                    Window = parameter as Window;
                }

                return SetEnabled(
                    (Window is not null) &&
                    !string.IsNullOrEmpty(ViewModel.Project.Info.CurrentPassword.Value) &&
                    !string.IsNullOrEmpty(ViewModel.Project.Info.NewPassword.Value) &&
                    !string.IsNullOrEmpty(ViewModel.Project.Info.ConfirmNewPassword.Value));
            }
            catch
            {
                return SetEnabled(false);
            }
        }
    }
}
