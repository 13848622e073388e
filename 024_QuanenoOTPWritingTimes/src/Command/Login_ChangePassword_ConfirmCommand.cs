/*
 * Confirms a password change from the login form. Execute runs Project.Info.ChangePassword(false)
 * on a worker thread set to the view model's culture while a modal WaitWindow is shown, polling
 * with DoEvents until the thread ends and then closing the wait window. It then queues the outcome
 * on the window's dispatcher. The message for the returned code is shown either way, and on
 * success the login window is collapsed and the main window is shown. CanExecute enables the
 * command only when a window is known and all three password fields are non-empty.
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
    internal class Login_ChangePassword_ConfirmCommand : AbstractMenuItemCommand
    {
        internal Login_ChangePassword_ConfirmCommand(ViewModel viewModel)
          : base(viewModel, MenuItemType.LoginChangePasswordConfirm)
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
            // Queued at Send priority, so it runs right after Execute returns and ahead of other
            // queued work; on success the login window is hidden rather than closed and passed to
            // ShowMainWindow.
            Window!.Dispatcher.BeginInvoke(() =>
            {
                _ = MessageBoxFactory.MessageBoxShow(Window, result.Item2);
                if (result.Item1)
                {
                    Window.SetValue(UIElement.VisibilityProperty, Visibility.Collapsed);
                    GuiFactory.ShowMainWindow(ViewModel, Window);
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
                Window ??= parameter as Window;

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
