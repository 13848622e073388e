/*
 * Closes the login window passed as parameter, using CancelCommand.
 */
using Quaneno.OTP_Writing_Times.Core;

namespace Quaneno.OTP_Writing_Times.Command
{
	internal class Login_CancelCommand : CancelCommand
	{
		internal Login_CancelCommand(ViewModel viewModel) : base(viewModel, MenuItemType.LoginCancel)
		{
		}
	}
}
