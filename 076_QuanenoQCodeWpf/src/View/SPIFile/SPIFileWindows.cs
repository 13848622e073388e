/*
 * Code-behind for two dialog windows; each loads its XAML layout in the constructor and accepts
 * through OK_Click.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.SPIFile
{
    /// <summary>Its layout is SPIFileWindow.xaml.</summary>
    public partial class SPIFileWindow : Window
    {
        public SPIFileWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult true closes a modal window and is returned by ShowDialog. On a window
            // opened with Show, it throws InvalidOperationException.
            DialogResult = true;
        }
    }

    /// <summary>Its layout is SPIFileWindow_NX1.xaml.</summary>
    public partial class SPIFileWindow_NX1 : Window
    {
        public SPIFileWindow_NX1()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
