/*
 * Cancels the add-client form by closing the window passed in, using the inherited CancelCommand
 * behaviour.
 */
using Quaneno.OTP_Writing_Times.Core;

namespace Quaneno.OTP_Writing_Times.Command
{
	internal class Account_AddClientCancelCommand : CancelCommand
	{
		internal Account_AddClientCancelCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AccountAddClientCancel)
		{
		}
	}
}
