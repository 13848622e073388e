/*
 * Closes the window passed as the command parameter once CanExecute has recorded it; the command
 * is enabled whenever a window is known.
 */
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.VoiceEncoder.Collection;
using Quaneno.VoiceEncoder.Command;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Factory;
using System;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.VoiceEncoder.Command.Gui
{
	internal class Gui_PlayList_OkCommand : absMenuItemCommand
	{
		#region property
		internal Window Window { get; private set; }

		#endregion

		#region Constructor

		internal Gui_PlayList_OkCommand(ViewModel viewModel)
			: base(viewModel, MenuItemType.PlayList_Ok)
		{
		}
		#endregion
		#region Method

		public override void Execute(object parameter)
		{
			try
			{
				Mouse.OverrideCursor = Cursors.Wait;

				// CanExecute stores Window, which Close needs; with no window, the throw goes to
				// the catch and only the cursor is reset.
				if (!CanExecute(parameter))
				{
					throw new Exception();
				}

				this.Window.Close();

				Mouse.OverrideCursor = null;
			}
			catch
			{
				Mouse.OverrideCursor = null;
			}
		}
		public override bool CanExecute(object parameter)
		{
			try
			{
				if (parameter != null)
				{
					// A parameter that is not a Window clears the stored window, which disables
					// the command.
					this.Window = parameter as Window;
				}
				if (this.Window != null && !this.Window.IsActive)
				{
					this.ClearOldEvent();
				}

				return this.SetEnabled(null != this.Window);
			}
			catch
			{
				return this.SetEnabled(false);
			}
		}
		#endregion
	}
}
