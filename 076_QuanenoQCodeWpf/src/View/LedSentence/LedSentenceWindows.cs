/*
 * Code-behind for the LED sentence dialog; OK_Click confirms it by setting DialogResult to true,
 * which closes it.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.LedSentence
{
    /// <summary>Its layout is LedSentenceWindow.xaml.</summary>
    public partial class LedSentenceWindow : Window
    {
        public LedSentenceWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
