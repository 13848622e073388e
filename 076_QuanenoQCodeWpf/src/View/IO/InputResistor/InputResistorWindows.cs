/*
 * Code-behind for the NY4, NY7 and NX1 input-resistor dialogs; each loads its XAML layout and
 * confirms through OK_Click.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.IO.InputResistor
{
    /// <summary>Its layout is NY4InputResistorWindow.xaml.</summary>
    public partial class NY4InputResistorWindow : Window
    {
        public NY4InputResistorWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting DialogResult to true closes the dialog and makes ShowDialog return true; closing
        /// it another way, such as with the title-bar button, returns false.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }

    /// <summary>Its layout is NY7InputResistorWindow.xaml.</summary>
    public partial class NY7InputResistorWindow : Window
    {
        public NY7InputResistorWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Same confirmation as in the NY4 dialog.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }

    /// <summary>Its layout is NX1InputResistorWindow.xaml.</summary>
    public partial class NX1InputResistorWindow : Window
    {
        public NX1InputResistorWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
