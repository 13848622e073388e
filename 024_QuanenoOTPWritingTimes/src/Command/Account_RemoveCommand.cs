/*
 * Removes the selected account users after a yes/no confirmation. The work runs on a worker thread
 * started from the wait window's render handler. The resulting message is shown afterwards whether
 * or not removal succeeded, and the window stays open.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

using Quaneno.OTP_Writing_Times.Core;
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Factory;
using Quaneno.OTP_Writing_Times.Gui;

namespace Quaneno.OTP_Writing_Times.Command
{
	internal class Account_RemoveCommand : AbstractMenuItemCommand
	{
		internal Window Window { get; private set; }
		internal DataGrid DataGrid { get; private set; }
		private Tuple<bool, ErrorCode> _result;
		/// <summary>
		/// Rows from the grid's default view, kept to UserViewModel items by OfType and copied by
		/// ToList; rebuilt on each execution and handed to Account.Remove.
		/// </summary>
		private System.Collections.Generic.List<UserViewModel> _rows;

		internal Account_RemoveCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AccountRemove)
		{
		}

		public override void Execute(object parameter)
		{
			// Any answer other than Yes, including closing the box, aborts before anything runs.
			if (MessageBoxFactory.MessageBoxShow(ErrorCode.W0002, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
			{
				return;
			}

			var waitWindow = new WaitWindow() { Owner = this.Window };
			waitWindow.ContentRendered += (sender, args) =>
			{
				// The grid's default view is read here, on the UI thread, before the worker starts.
				this._rows = ((System.Collections.IEnumerable)System.Windows.Data.CollectionViewSource.GetDefaultView(this.DataGrid.ItemsSource)).OfType<UserViewModel>().ToList();
				var thread = new Thread(this.AccountRemove) { CurrentUICulture = this.ViewModel.CultureInfo, CurrentCulture = this.ViewModel.CultureInfo };
				thread.Start();
				while (thread.IsAlive)
				{
					DoEvents();
				}

				waitWindow.Close();
			};
			waitWindow.ShowDialog();

			MessageBoxFactory.MessageBoxShow(this.Window, this._result.Item2);
		}

		private void AccountRemove()
		{
			// The Where query is deferred, so the selection is evaluated on the worker thread
			// whenever Remove enumerates it.
			this._result = this.ViewModel.Project.Account.Remove(this._rows, this.ViewModel.Project.Account.Users.Value.Where(user => user.IsSelected));
		}

		public override bool CanExecute(object parameter)
		{
			try
			{
				if (this.Window == null)
				{
					this.Window = parameter as Window;
				}

				if (this.DataGrid == null && this.Window != null)
				{
					this.DataGrid = DependencyFactory.GetFirstChildOfTypes<AccountDataGrid>(this.Window);
				}

				// Window and grid are cached on first use; the command is enabled only with a
				// populated grid and at least one selected user.
				return this.SetEnabled(this.Window != null && this.DataGrid?.ItemsSource != null && this.DataGrid.Items.Count != 0 && this.ViewModel.Project.Account.Users.Value.Where(user => user.IsSelected).Count() > 0);
			}
			catch
			{
				return this.SetEnabled(false);
			}
		}
	}
}
