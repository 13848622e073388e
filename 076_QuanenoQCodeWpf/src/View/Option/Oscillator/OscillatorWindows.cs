/*
 * Code-behind for six dialog windows. Each constructor only loads its XAML layout. Four of the
 * windows also have an OK_Click handler that accepts the dialog by setting DialogResult, which
 * closes a modal window and hands true back to the caller's ShowDialog.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.Oscillator
{
    /// <summary>Its layout is IxbeZoOscillatorWindow.xaml.</summary>
    public partial class IxbeZoOscillatorWindow : Window
    {
        public IxbeZoOscillatorWindow()
        {
            // InitializeComponent loads the XAML and connects the handlers the markup names, so it
            // must run before any control is used.
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true closes a window opened with ShowDialog and makes that
            // call return true. On a window opened with Show, it throws InvalidOperationException.
            DialogResult = true;
        }
    }

    /// <summary>Its layout is NX1EFOscillatorWindow.xaml.</summary>
    public partial class NX1EFOscillatorWindow : Window
    {
        public NX1EFOscillatorWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is NX1OscillatorWindow.xaml.</summary>
    public partial class NX1OscillatorWindow : Window
    {
        public NX1OscillatorWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is NY5OscillatorWindow.xaml.</summary>
    public partial class NY5OscillatorWindow : Window
    {
        public NY5OscillatorWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }

    /// <summary>Its layout is NY7OscillatorWindow.xaml.</summary>
    public partial class NY7OscillatorWindow : Window
    {
        public NY7OscillatorWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }

    /// <summary>Its layout is NY9TOscillatorWindow.xaml.</summary>
    public partial class NY9TOscillatorWindow : Window
    {
        public NY9TOscillatorWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
