/*
 * Closes the view-client window passed as parameter, using the inherited CancelCommand behaviour.
 */
using Quaneno.OTP_Writing_Times.Core;

namespace Quaneno.OTP_Writing_Times.Command
{
	internal class Account_ViewClientCancelCommand : CancelCommand
	{
		internal Account_ViewClientCancelCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AccountViewClientConfirm)
		{
		}
	}
}
