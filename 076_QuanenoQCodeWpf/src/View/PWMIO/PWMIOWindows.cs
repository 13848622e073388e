/*
 * Code-behind for two dialog windows that load their XAML and accept through OK_Click.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.PWMIO
{
    /// <summary>Its layout is NY7PWMIOWindow.xaml.</summary>
    public partial class NY7PWMIOWindow : Window
    {
        public NY7PWMIOWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult true closes a modal window and is what ShowDialog returns. It throws
            // InvalidOperationException if the window was opened with Show.
            DialogResult = true;
        }
    }

    /// <summary>Its layout is NY9TPWMIOWindow.xaml.</summary>
    public partial class NY9TPWMIOWindow : Window
    {
        public NY9TPWMIOWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
