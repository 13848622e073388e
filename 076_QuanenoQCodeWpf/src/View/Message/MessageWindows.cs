/*
 * Code-behind for the limited message window and the message window; both load their XAML layouts,
 * and only the message window confirms in code, setting DialogResult to true in OK_Click.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Message
{
    /// <summary>Its layout is LimitedMessageWindow.xaml.</summary>
    public partial class LimitedMessageWindow : Window
    {
        public LimitedMessageWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is MessageWindow.xaml.</summary>
    public partial class MessageWindow : Window
    {
        public MessageWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
