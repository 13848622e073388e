/*
 * Confirm command that keeps all the behaviour of CancelCommand and differs only in its menu item
 * type.
 */
using Quaneno.OTP_Writing_Times.Core;

namespace Quaneno.OTP_Writing_Times.Command
{
    internal class Query_ConfirmCommand : CancelCommand
    {
        internal Query_ConfirmCommand(ViewModel viewModel)
          : base(viewModel, MenuItemType.Confirm)
        {
        }
    }
}
