/*
 * Code-behind for the NY4, NY7, NY9T and NX1 debounce dialogs; each loads its XAML layout and
 * confirms through an OK_Click of its own.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.Debounce
{
    /// <summary>Its layout is NY4DebounceWindow.xaml.</summary>
    public partial class NY4DebounceWindow : Window
    {
        public NY4DebounceWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting DialogResult to true closes the dialog and makes ShowDialog return true. Closing
        /// it any other way returns false, and WPF throws if the window was not shown with
        /// ShowDialog.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }

    /// <summary>Its layout is NY7DebounceWindow.xaml.</summary>
    public partial class NY7DebounceWindow : Window
    {
        public NY7DebounceWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Same confirmation as in the NY4 dialog; the NY9T and NX1 dialogs below repeat it.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }

    /// <summary>Its layout is NY9TDebounceWindow.xaml.</summary>
    public partial class NY9TDebounceWindow : Window
    {
        public NY9TDebounceWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }

    /// <summary>Its layout is NX1DebounceWindow.xaml.</summary>
    public partial class NX1DebounceWindow : Window
    {
        public NX1DebounceWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
