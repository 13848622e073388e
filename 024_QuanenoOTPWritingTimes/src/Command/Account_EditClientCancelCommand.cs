/*
 * Cancel command bound to the AccountEditClientCancel entry; all of its behaviour comes from
 * CancelCommand.
 */
using Quaneno.OTP_Writing_Times.Core;

namespace Quaneno.OTP_Writing_Times.Command
{
  internal class Account_EditClientCancelCommand : CancelCommand
  {
    internal Account_EditClientCancelCommand(ViewModel viewModel)
      : base(viewModel, MenuItemType.AccountEditClientCancel)
    {
    }
  }
}
