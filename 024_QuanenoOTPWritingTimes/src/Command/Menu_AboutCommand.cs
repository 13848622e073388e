/*
 * Shows the about dialog modally, centred on the cached window; any exception while creating or
 * showing it is swallowed.
 */
using Quaneno.Gui;
using Quaneno.OTP_Writing_Times.Core;

using System.Windows;

namespace Quaneno.OTP_Writing_Times.Command
{
	internal class Menu_AboutCommand : AbstractMenuItemCommand
	{
		internal Window Window { get; private set; }

		internal Menu_AboutCommand(ViewModel viewModel) : base(viewModel, MenuItemType.About)
		{
		}

		public override void Execute(object parameter)
		{
			try
			{
				var aboutWindow = new AboutDialogWpf();
				aboutWindow.Owner = this.Window;
				aboutWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
				aboutWindow.ShowDialog();
			}
			catch
			{
			}
		}

		public override bool CanExecute(object parameter)
		{
			try
			{
				// The first window passed in is kept, and being a window is the only enabling
				// condition.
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
