/*
 * Opens ViewClientWindow for the users selected in the account grid. Account.EditClient must first
 * accept the selection; if it returns false, its error code is shown and no window opens.
 * Otherwise the dialog is shown modally with the shared view model and, for a DefaultForm owner,
 * that form's language provider.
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
	internal class Account_ViewClientCommand : AbstractMenuItemCommand
	{
		internal Window Window { get; private set; }

		internal DataGrid DataGrid { get; private set; }

		internal Account_ViewClientCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AccountViewClient)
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

			var window = new ViewClientWindow() { Owner = this.Window, DataContext = this.ViewModel };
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
				// The first window parameter is cached, along with the AccountDataGrid found
				// inside it.
				if (this.Window == null)
				{
					this.Window = parameter as Window;
				}

				if (this.DataGrid == null && this.Window != null)
				{
					this.DataGrid = DependencyFactory.GetFirstChildOfTypes<AccountDataGrid>(this.Window);
				}

				// A null grid stops the check at ItemsSource; enabling also needs rows and a
				// selected user.
				return this.SetEnabled(this.Window != null && this.DataGrid?.ItemsSource != null && this.DataGrid.Items.Count != 0 && this.ViewModel.Project.Account.Users.Value.Where(user => user.IsSelected).Count() > 0);
			}
			catch
			{
				return this.SetEnabled(false);
			}
		}
	}
}
