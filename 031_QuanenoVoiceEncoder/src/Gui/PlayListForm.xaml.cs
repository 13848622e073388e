using System.Windows;

namespace Quaneno.VoiceEncoder.Gui
{
	/// <summary>
	/// Interaction logic for PlayListForm.xaml: the demo play list, with the voice sections and
	/// commands a step can use, the sentences and the steps of the chosen sentence.
	/// </summary>
	public partial class PlayListForm : Window
	{
		public PlayListForm()
		{
			InitializeComponent();

			FontFamily = Settings.FontFamily;
			FontSize = Settings.FontSize;
			MinHeight = 400;
			MinWidth = 600;
			ShowInTaskbar = false;
			WindowStartupLocation = WindowStartupLocation.CenterOwner;
			Background = Settings.BackgroundBrush;
		}
	}
}
