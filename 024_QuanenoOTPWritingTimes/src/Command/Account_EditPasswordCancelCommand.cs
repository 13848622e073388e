/*
 * Cancel command for AccountEditPasswordCancel; all behaviour is inherited from CancelCommand.
 */
namespace Quaneno.OTP_Writing_Times.Command
{
  internal class Account_EditPasswordCancelCommand : CancelCommand
  {
    internal Account_EditPasswordCancelCommand(ViewModel viewModel)
      : base(viewModel, Core.MenuItemType.AccountEditPasswordCancel)
    {
    }
  }
}
