/*
 * Code-behind for the NY5, NY7 and NY9T direct-key dialogs; each loads its XAML layout and closes
 * as confirmed through its own OK_Click.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.IO.DirectKey
{
    /// <summary>Its layout is NY5DirectWindow.xaml.</summary>
    public partial class NY5DirectWindow : Window
    {
        public NY5DirectWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting DialogResult to true closes the dialog and makes ShowDialog return true; WPF
        /// throws if the window was not shown with ShowDialog.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }

    /// <summary>Its layout is NY7DirectWindow.xaml.</summary>
    public partial class NY7DirectWindow : Window
    {
        public NY7DirectWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }

    /// <summary>Its layout is NY9TDirectWindow.xaml.</summary>
    public partial class NY9TDirectWindow : Window
    {
        public NY9TDirectWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
