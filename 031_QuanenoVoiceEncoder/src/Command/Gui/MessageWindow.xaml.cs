using System.Collections;
using System.Windows;

namespace Quaneno.VoiceEncoder.Command.Gui
{
	/// <summary>
	/// Interaction logic for MessageWindow.xaml: lists the messages gathered while a command ran,
	/// each with its icon, title and lines.
	/// </summary>
	public partial class MessageWindow : Window
	{
		public MessageWindow()
		{
			InitializeComponent();

			FontFamily = Settings.FontFamily;
			FontSize = Settings.FontSize;
			Background = Settings.BackgroundBrush;
		}

		/// <summary>
		/// The VoiceEncoderMessage items to list.
		/// </summary>
		public IEnumerable ItemsSource
		{
			get => MessageList.ItemsSource;
			set => MessageList.ItemsSource = value;
		}
	}
}
