using System.Windows;
using System.Windows.Controls;

namespace Quaneno.USBClassLibrary.Dialog
{
	/// <summary>
	/// Shows the progress of switching a writer's logic image or firmware; the caller closes it
	/// when the switch is done.
	/// </summary>
	public class SwitchFpgaDigalog : Window
	{
		private readonly ProgressBar _progressBar = new ProgressBar { Minimum = 0, Maximum = 100, Height = 20, Margin = new Thickness(0, 10, 0, 0) };

		/// <param name="typeText">The name of the image being loaded, shown as title and text.</param>
		public SwitchFpgaDigalog(string typeText, IDevice device)
		{
			Title = typeText;
			Width = 360;
			SizeToContent = SizeToContent.Height;
			ResizeMode = ResizeMode.NoResize;
			var panel = new StackPanel { Margin = new Thickness(12) };
			panel.Children.Add(new TextBlock { Text = typeText });
			panel.Children.Add(_progressBar);
			Content = panel;
		}

		public void ChangedValue(ProgressEventArgs e)
		{
			// As in UpgradeWindow: the overall total drives the bar, negative totals are ignored
			// and values above 100 become 100.
			if (e.TotalValue < 0)
				return;
			_progressBar.Value = e.TotalValue >= 100 ? 100 : e.TotalValue;
		}
	}
}
