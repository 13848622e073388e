/*
 * Code-behind for the IO expander matrix-key dialog: it loads its XAML layout, and OK_Click closes
 * it with DialogResult true.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.IOExpander.Matrix
{
    /// <summary>Its layout is IoExpanderMatrixKeyWindow.xaml.</summary>
    public partial class IoExpanderMatrixKeyWindow : Window
    {
        public IoExpanderMatrixKeyWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
