/*
 * Shows the revision history dialog, reading its content from the HistoryData resource. A missing
 * resource, or any other exception, leaves no dialog shown.
 */
using Quaneno.Gui.Wpf;
using Quaneno.OTP_Writing_Times.Core;
using Quaneno.OTP_Writing_Times.Properties;
using System;
using System.IO;
using System.Text;
using System.Windows;

namespace Quaneno.OTP_Writing_Times.Command
{
	internal class Menu_HistoryCommand : AbstractMenuItemCommand
	{
		internal Window Window { get; private set; }

		internal Menu_HistoryCommand(ViewModel viewModel) : base(viewModel, MenuItemType.History)
		{
		}

		public override void Execute(object parameter)
		{
			try
			{
				var window = new RevisionHistoryWpf()
				{
					Owner = this.Window,
					WindowStartupLocation = WindowStartupLocation.CenterOwner
				};
				// The resource must be a byte array; otherwise the cast throws and the catch hides
				// the error.
				var array = (byte[])Properties.Resources.ResourceManager.GetObject("HistoryData");
				if (array == null)
				{
					throw new Exception();
				}

				// Decoding and re-encoding with UTF-8 passes the bytes on as a stream, with any
				// invalid sequences replaced by the decoder.
				var chars = Encoding.UTF8.GetChars(array);
				window.LoadHistory(new MemoryStream(Encoding.UTF8.GetBytes(chars)));
				window.ShowDialog();
			}
			catch
			{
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
