/*
 * Code-behind for two dialog windows; each loads its XAML layout in the constructor and accepts
 * through OK_Click.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.QFID.NX1
{
    /// <summary>Its layout is NX1QFIDStateWindow.xaml.</summary>
    public partial class NX1QFIDStateWindow : Window
    {
        public NX1QFIDStateWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // True closes the window when it was opened with ShowDialog and becomes that call's
            // result. A window opened with Show throws InvalidOperationException.
            DialogResult = true;
        }
    }

    /// <summary>Its layout is QFIDWindow.xaml.</summary>
    public partial class QFIDWindow : Window
    {
        public QFIDWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
