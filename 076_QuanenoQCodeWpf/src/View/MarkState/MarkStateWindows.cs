/*
 * Code-behind for the mark state dialog; OK_Click confirms it by setting DialogResult to true,
 * which closes it.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.MarkState
{
    /// <summary>Its layout is MarkStateWindow.xaml.</summary>
    public partial class MarkStateWindow : Window
    {
        public MarkStateWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
