/*
 * Confirms a password change from the account form. Execute shows a wait window whose render event
 * starts EditPassword on a worker thread with the view model's culture, then calls DoEvents until
 * that thread finishes. The dialog then closes, the resulting error code is displayed, and the
 * form closes on success.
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
	internal class Account_EditPasswordConfirmCommand : AbstractMenuItemCommand
	{
		internal Window Window { get; private set; }
		private Tuple<bool, ErrorCode> _result;
		
		internal Account_EditPasswordConfirmCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AccountEditPasswordConfirm)
		{
		}

		public override void Execute(object parameter)
		{
			var waitWindow = new WaitWindow() { Owner = this.Window };
			waitWindow.ContentRendered += (sender, args) =>
			{
				var thread = new Thread(this.EditPassword) { CurrentUICulture = this.ViewModel.CultureInfo, CurrentCulture = this.ViewModel.CultureInfo };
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

		private void EditPassword()
		{
			// Runs on the worker thread; _result is read only after the wait dialog has returned.
			this._result = this.ViewModel.Project.Account.EditPassword();
		}

		public override bool CanExecute(object parameter)
		{
			try
			{
				this.Window = parameter as Window;

				// Needs a window plus a non-empty new password and confirmation; exceptions from
				// the property chain disable the command.
				return this.SetEnabled(this.Window != null && !string.IsNullOrEmpty(this.ViewModel.Project.Account.User.Value.NewPassword) && !string.IsNullOrEmpty(this.ViewModel.Project.Account.User.Value.ConfirmNewPassword));
			}
			catch
			{
				return this.SetEnabled(false);
			}
		}
	}
}
