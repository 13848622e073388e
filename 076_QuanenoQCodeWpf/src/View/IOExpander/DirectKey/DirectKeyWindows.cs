/*
 * Code-behind for the IO expander direct-key dialog: it loads its XAML layout, and OK_Click closes
 * it with DialogResult true.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.IOExpander.DirectKey
{
    /// <summary>Its layout is IoExpanderDirectKeyWindow.xaml.</summary>
    public partial class IoExpanderDirectKeyWindow : Window
    {
        public IoExpanderDirectKeyWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
