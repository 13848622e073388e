/*
 * Logs in from the login window. Execute validates the client on a worker thread behind a wait
 * dialog, then either reports the error or hides the login window and continues. It switches to
 * explicit shutdown so that closing windows does not end the application. A pending password reset
 * opens a change-password window on its own STA thread while the login dispatcher is shut down;
 * otherwise the main window is shown.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

using Quaneno.OTP_Writing_Times.Core;
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Factory;
using Quaneno.OTP_Writing_Times.Gui;

namespace Quaneno.OTP_Writing_Times.Command
{
	internal class Login_LoginCommand : AbstractMenuItemCommand
	{
		internal Window Window { get; private set; }
		private Tuple<bool, ErrorCode> result;
		
		internal Login_LoginCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Login)
		{
		}

		public override void Execute(object parameter)
		{
			// This client name is refused unless QuanenoUnlock is set, before any background
			// check runs.
			if (this.ViewModel.Project.Info.Client.Value == "Quaneno" && !this.ViewModel.QuanenoUnlock)
			{
				MessageBoxFactory.MessageBoxShow(this.Window, ErrorCode.E0001);

				return;
			}

			var waitWindow = new WaitWindow() { Owner = this.Window };
			waitWindow.ContentRendered += (sender, args) =>
			{
				var thread = new Thread(this.AuthUser) { CurrentUICulture = this.ViewModel.CultureInfo, CurrentCulture = this.ViewModel.CultureInfo };
				thread.Start();
				while (thread.IsAlive)
				{
					DoEvents();
				}

				waitWindow.Close();
			};
			waitWindow.ShowDialog();

			if (this.result.Item1)
			{
				// The login window is hidden, not closed, and is still passed to ShowMainWindow
				// below.
				this.Window.Dispatcher.BeginInvoke(new System.Action(() => { this.Window.SetValue(UIElement.VisibilityProperty, Visibility.Collapsed); }), DispatcherPriority.Send);
				Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
				if (this.ViewModel.Project.Info.IsResetPassword)
				{
					var thread = new Thread(() =>
					{
						// The new thread gets a ViewModel built from the current one, which it
						// disposes when its window closes.
						var viewModel = new ViewModel(this.ViewModel);
						var changePasswordWindow = new ChangePasswordWindow(null)
						{
							DataContext = viewModel,
							ConfirmContextMenuItem = viewModel.Commands[MenuItemType.LoginChangePasswordConfirm],
							CancelContextMenuItem = viewModel.Commands[MenuItemType.LoginChangePasswordCancel]
						};
						changePasswordWindow.Closed += (sender, args) => {
							changePasswordWindow.Dispatcher.InvokeShutdown();
							viewModel.Dispose();
						};
						changePasswordWindow.Show();
						// The original login dispatcher is shut down and its view model disposed
						// from that dispatcher's own thread.
						this.Window.Dispatcher.BeginInvoke(new System.Action(() => {
							this.Window.Dispatcher.InvokeShutdown();
							this.ViewModel.Dispose();
						}), DispatcherPriority.Send);
						// Runs this thread's message loop until the change-password window's
						// Closed handler shuts it down.
						Dispatcher.Run();
					}) { CurrentUICulture = this.ViewModel.CultureInfo, CurrentCulture = this.ViewModel.CultureInfo };
					// WPF windows need an STA thread.
					thread.SetApartmentState(ApartmentState.STA);
					thread.Start();

					return;
				}

				GuiFactory.ShowMainWindow(this.ViewModel, this.Window);
			}
			else
			{
				MessageBoxFactory.MessageBoxShow(this.Window, this.result.Item2);
			}
		}

		private void AuthUser()
		{
			this.result = this.ViewModel.Project.Info.IsValidUser();
		}

		public override bool CanExecute(object parameter)
		{
			try
			{
				if (this.Window == null)
				{
					this.Window = parameter as Window;
				}

				return this.SetEnabled(this.Window != null && !string.IsNullOrEmpty(this.ViewModel.Project.Info.Client.Value) && !string.IsNullOrEmpty(this.ViewModel.Project.Info.Password.Value));
			}
			catch
			{
				return this.SetEnabled(false);
			}
		}
	}
}
