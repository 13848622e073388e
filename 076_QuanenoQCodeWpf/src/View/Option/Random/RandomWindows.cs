/*
 * Code-behind for a dialog window; OK_Click sets DialogResult to true, which closes a modal window
 * and returns true from ShowDialog.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.Random
{
    /// <summary>Its layout is RandomWindow.xaml.</summary>
    public partial class RandomWindow : Window
    {
        public RandomWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
