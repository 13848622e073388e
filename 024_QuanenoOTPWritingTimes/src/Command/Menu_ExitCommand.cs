/*
 * Closes the cached window from the menu.
 */
using Quaneno.OTP_Writing_Times.Core;

using System.Windows;

namespace Quaneno.OTP_Writing_Times.Command
{
	internal class Menu_ExitCommand : AbstractMenuItemCommand
	{
		internal Window Window { get; private set; }

		internal Menu_ExitCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Exit)
		{
		}

		public override void Execute(object parameter)
		{
			// Closes only when a window has been captured; the first window passed stays the
			// target for later calls.
			if (this.CanExecute(parameter))
			{
				this.Window?.Close();
			}
		}

		public override bool CanExecute(object parameter)
		{
			try
			{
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
