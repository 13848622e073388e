/*
 * Opens the edit-client dialog for the users selected in the account grid. Execute first asks
 * Account.EditClient to accept the selection and stops with its error message if it refuses.
 * Otherwise it shows EditClientWindow modally over the cached window, bound to the shared view
 * model.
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
	internal class Account_EditClientCommand : AbstractMenuItemCommand
	{
		internal Window Window { get; private set; }

		internal DataGrid DataGrid { get; private set; }

		internal Account_EditClientCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AccountEditClient)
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

			var window = new EditClientWindow() { Owner = this.Window, DataContext = this.ViewModel };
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
				// Window and DataGrid are captured from the first usable parameter and kept; later
				// parameters do not replace them.
				if (this.Window == null)
				{
					this.Window = parameter as Window;
				}

				if (this.DataGrid == null && this.Window != null)
				{
					this.DataGrid = DependencyFactory.GetFirstChildOfTypes<AccountDataGrid>(this.Window);
				}

				// The null-conditional check stops before Items is read when no grid was found,
				// and at least one user must be selected.
				return this.SetEnabled(this.Window != null && this.DataGrid?.ItemsSource != null && this.DataGrid.Items.Count != 0 && this.ViewModel.Project.Account.Users.Value.Where(user => user.IsSelected).Count() > 0);
			}
			catch
			{
				return this.SetEnabled(false);
			}
		}
	}
}
