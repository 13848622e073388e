/*
 * Code-behind for the NY5 and NY9 interrupt-service dialogs; each loads its XAML layout and
 * confirms through OK_Click.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.InterruptService
{
    /// <summary>Its layout is NY5InterruptServiceWindow.xaml.</summary>
    public partial class NY5InterruptServiceWindow : Window
    {
        public NY5InterruptServiceWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting DialogResult to true closes the dialog and makes ShowDialog return true; the NY9
        /// dialog below does the same.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }

    /// <summary>Its layout is NY9InterruptServiceWindow.xaml.</summary>
    public partial class NY9InterruptServiceWindow : Window
    {
        public NY9InterruptServiceWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
