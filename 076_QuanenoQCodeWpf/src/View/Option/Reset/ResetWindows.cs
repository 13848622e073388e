/*
 * Code-behind for three dialog windows of the same shape: the constructor loads the XAML layout,
 * and OK_Click accepts the dialog.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.Reset
{
    /// <summary>Its layout is NX1ResetWindow.xaml.</summary>
    public partial class NX1ResetWindow : Window
    {
        public NX1ResetWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult true closes the window only when it was opened with ShowDialog, which
            // then returns true. After Show, this throws InvalidOperationException.
            DialogResult = true;
        }
    }

    /// <summary>Its layout is NY9TResetWindow.xaml.</summary>
    public partial class NY9TResetWindow : Window
    {
        public NY9TResetWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }

    /// <summary>Its layout is ResetWindow.xaml.</summary>
    public partial class ResetWindow : Window
    {
        public ResetWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
