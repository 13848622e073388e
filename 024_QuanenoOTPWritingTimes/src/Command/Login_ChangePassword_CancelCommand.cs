/*
 * Cancel command for the login change-password form; all behaviour comes from CancelCommand, and
 * only the menu item type differs.
 */
using Quaneno.OTP_Writing_Times.Core;

namespace Quaneno.OTP_Writing_Times.Command
{
    internal class Login_ChangePassword_CancelCommand : CancelCommand
    {
        internal Login_ChangePassword_CancelCommand(ViewModel viewModel)
          : base(viewModel, MenuItemType.LoginChangePasswordCancel)
        {
        }
    }
}
