/*
 * Code-behind for two dialog windows; each loads its XAML layout in the constructor and accepts
 * through OK_Click.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.TouchKey
{
    /// <summary>Its layout is NX1TouchKeyWindow.xaml.</summary>
    public partial class NX1TouchKeyWindow : Window
    {
        public NX1TouchKeyWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Closes a window opened with ShowDialog and makes that call return true. Setting
            // DialogResult after Show throws InvalidOperationException.
            DialogResult = true;
        }
    }

    /// <summary>Its layout is TouchKeyWindow.xaml.</summary>
    public partial class TouchKeyWindow : Window
    {
        public TouchKeyWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
