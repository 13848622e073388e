/*
 * Confirms the edit-client form. A modal wait window runs the AddClient method, which calls
 * Account.Edit, on a worker thread in the view model's culture, and closes once that thread ends.
 * Because ShowDialog returns only after that close, _result is already set when its message is
 * shown. On success the form closes.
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
	internal class Account_EditClientConfirmCommand : AbstractMenuItemCommand
	{
		internal Window Window { get; private set; }
		private Tuple<bool, ErrorCode> _result;
		
		internal Account_EditClientConfirmCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AccountEditClientConfirm)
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
			this._result = this.ViewModel.Project.Account.Edit();
		}

		public override bool CanExecute(object parameter)
		{
			try
			{
				// The window is refreshed from every parameter, and being a window is the only
				// requirement for enabling.
				this.Window = parameter as Window;

				return this.SetEnabled(this.Window != null);
			}
			catch
			{
				return this.SetEnabled(false);
			}
		}
	}
}
