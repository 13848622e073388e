/*
 * Cancel command for the change-password dialog opened from the menu; it only supplies its menu
 * item type to CancelCommand.
 */
using Quaneno.OTP_Writing_Times.Core;

namespace Quaneno.OTP_Writing_Times.Command
{
    internal class Menu_ChangePassword_CancelCommand : CancelCommand
    {
        internal Menu_ChangePassword_CancelCommand(ViewModel viewModel)
          : base(viewModel, MenuItemType.MenuChangePasswordCancel)
        {
        }
    }
}
