/*
 * Code-behind for two dialog windows; each loads its XAML layout and accepts in OK_Click by
 * setting DialogResult.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.QFID.VALRATRA
{
    /// <summary>Its layout is NY7QFIDWindow.xaml.</summary>
    public partial class NY7QFIDWindow : Window
    {
        public NY7QFIDWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Closes a window shown with ShowDialog and makes that call return true. Setting
            // DialogResult on a window opened with Show throws InvalidOperationException.
            DialogResult = true;
        }
    }

    /// <summary>Its layout is QFIDStateWindow.xaml.</summary>
    public partial class QFIDStateWindow : Window
    {
        public QFIDStateWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
