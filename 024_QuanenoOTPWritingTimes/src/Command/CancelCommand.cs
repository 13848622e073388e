/*
 * Base class for dialog-closing commands; the window to close is whatever parameter was passed
 * last.
 */
using System;
using System.Windows;

using Quaneno.OTP_Writing_Times.Core;

namespace Quaneno.OTP_Writing_Times.Command
{
	internal abstract class CancelCommand : AbstractMenuItemCommand
	{
		internal Window Window { get; private set; }
		
		internal CancelCommand(ViewModel viewModel, MenuItemType type) : base(viewModel, type)
		{
		}

		public override void Execute(object parameter)
		{
			try
			{
				// Re-running CanExecute rebinds Window to this call's parameter. The thrown
				// exception is swallowed, so a non-window parameter does nothing.
				if (!this.CanExecute(parameter))
				{
					throw new Exception();
				}

				this.Window.Close();
			}
			catch
			{
			}
		}

		public override bool CanExecute(object parameter)
		{
			try
			{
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
