/*
 * Confirms adding an account client. Execute shows a modal wait window, and once it has rendered,
 * runs Account.Add on a worker thread set to the view model's culture, calling DoEvents until that
 * thread ends. The wait window then closes, so ShowDialog returns only after _result is set. The
 * message for its error code is shown, and the form closes on success.
 */
using System;
using System.Threading;
using System.Windows;

using Quaneno.OTP_Writing_Times.Core;
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Factory;
using Quaneno.OTP_Writing_Times.Gui;

namespace Quaneno.OTP_Writing_Times.Command
{
	internal class Account_AddClientConfirmCommand : AbstractMenuItemCommand
	{
		internal Window Window { get; private set; }
		private Tuple<bool, ErrorCode> _result;
		
		internal Account_AddClientConfirmCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AccountAddClientConfirm)
		{
		}

		public override void Execute(object parameter)
		{
			var waitWindow = new WaitWindow() { Owner = this.Window };
			waitWindow.ContentRendered += (sender, args) =>
			{
				var thread = new Thread(this.AddClient) { CurrentUICulture = this.ViewModel.CultureInfo, CurrentCulture = this.ViewModel.CultureInfo };
				thread.Start();
				while (thread.IsAlive)
				{
					DoEvents();
				}

				waitWindow.Close();
			};
			waitWindow.ShowDialog();

			MessageBoxFactory.MessageBoxShow(this.Window, this._result.Item2);

			if (this._result.Item1)
			{
				this.Window.Close();
			}
		}

		private void AddClient()
		{
			this._result = this.ViewModel.Project.Account.Add();
		}

		public override bool CanExecute(object parameter)
		{
			try
			{
				this.Window = parameter as Window;

				// Enabled only for a window parameter with a non-empty user name, password and
				// confirmation. Any exception from the property chain, such as a null User.Value,
				// disables the command.
				return this.SetEnabled(this.Window != null && !string.IsNullOrEmpty(this.ViewModel.Project.Account.User.Value.UserName) && !string.IsNullOrEmpty(this.ViewModel.Project.Account.User.Value.Password) && !string.IsNullOrEmpty(this.ViewModel.Project.Account.User.Value.ConfirmNewPassword));
			}
			catch
			{
				return this.SetEnabled(false);
			}
		}
	}
}
