/*
 * Opens the password-edit dialog for the users selected in the account grid. Account.EditClient
 * checks the selection; if it fails, its error is reported and the command ends. Otherwise
 * EditPasswordWindow is shown modally over the cached window, with the shared view model as its
 * data context.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Quaneno.OTP_Writing_Times.Core;
using Quaneno.OTP_Writing_Times.Factory;
using Quaneno.OTP_Writing_Times.Gui;

namespace Quaneno.OTP_Writing_Times.Command
{
	internal class Account_EditPasswordCommand : AbstractMenuItemCommand
	{
		internal Window Window { get; private set; }

		internal DataGrid DataGrid { get; private set; }

		internal Account_EditPasswordCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AccountEditPassword)
		{
		}

		public override void Execute(object parameter)
		{
			var result = this.ViewModel.Project.Account.EditClient(this.ViewModel.Project.Account.Users.Value.Where(user => user.IsSelected));
			if (!result.Item1)
			{
				MessageBoxFactory.MessageBoxShow(this.Window, result.Item2);
				return;
			}

			var window = new EditPasswordWindow() { Owner = this.Window, DataContext = this.ViewModel };
			if (this.Window is DefaultForm defaultForm)
			{
				window.XmlLanguageDataProvider = defaultForm.XmlLanguageDataProvider;
			}

			window.ShowDialog();
		}

		public override bool CanExecute(object parameter)
		{
			try
			{
				// Window and DataGrid are looked up once and kept for later calls.
				if (this.Window == null)
				{
					this.Window = parameter as Window;
				}

				if (this.DataGrid == null && this.Window != null)
				{
					this.DataGrid = DependencyFactory.GetFirstChildOfTypes<AccountDataGrid>(this.Window);
				}

				// Enabled only when the grid has a source, holds rows, and at least one user is
				// selected. A missing grid short-circuits at the null-conditional.
				return this.SetEnabled(this.Window != null && this.DataGrid?.ItemsSource != null && this.DataGrid.Items.Count != 0 && this.ViewModel.Project.Account.Users.Value.Where(user => user.IsSelected).Count() > 0);
			}
			catch
			{
				return this.SetEnabled(false);
			}
		}
	}
}
