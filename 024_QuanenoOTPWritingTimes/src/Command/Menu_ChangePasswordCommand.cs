/*
 * Opens the change-password window from the menu as a non-modal window owned by the cached window,
 * so Execute returns immediately.
 */
using System.Windows;

using Quaneno.OTP_Writing_Times.Core;
using Quaneno.OTP_Writing_Times.Gui;

namespace Quaneno.OTP_Writing_Times.Command
{
	internal class Menu_ChangePasswordCommand : AbstractMenuItemCommand
	{
		internal Window Window { get; private set; }
		
		internal Menu_ChangePasswordCommand(ViewModel viewModel) : base(viewModel, MenuItemType.ChangePassword)
		{
		}

		public override void Execute(object parameter)
		{
			try
			{
				// Clears the three password-change fields first so the new window starts empty.
				this.ViewModel.Project.Info.Clear();

				// The language provider is passed only when the owner is a DefaultForm. The
				// confirm and cancel items come from the view model's command table, looked up by
				// menu type.
				var window = new ChangePasswordWindow(this.Window is DefaultForm defaultForm ? defaultForm.XmlLanguageDataProvider : null)
				{
					DataContext = this.ViewModel,
					Owner = this.Window,
					ConfirmContextMenuItem = this.ViewModel.Commands[Core.MenuItemType.MenuChangePasswordConfirm],
					CancelContextMenuItem = this.ViewModel.Commands[Core.MenuItemType.MenuChangePasswordCancel]
				};
				window.Show();
			}
			catch
			{
			}
		}

		public override bool CanExecute(object parameter)
		{
			try
			{
				// Cached from the first window parameter.
				if (this.Window == null)
				{
					this.Window = parameter as Window;
				}

				return this.SetEnabled(this.Window != null);
			}
			catch
			{
				return this.SetEnabled(false);
			}
		}
	}
}
