/*
 * Code-behind for a dialog window: the constructor loads its XAML, and OK_Click accepts the dialog
 * through DialogResult.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option
{
    /// <summary>Its layout is PackageTest.xaml.</summary>
    public partial class PackageTest : Window
    {
        public PackageTest()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
