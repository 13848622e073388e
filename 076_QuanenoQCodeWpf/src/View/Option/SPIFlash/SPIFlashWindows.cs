/*
 * Code-behind for four dialog windows. Each constructor loads its XAML layout, and two of the
 * windows also accept the dialog in an OK_Click handler by setting DialogResult.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.SPIFlash
{
    /// <summary>Its layout is SPIFlashWindow.xaml.</summary>
    public partial class SPIFlashWindow : Window
    {
        public SPIFlashWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // True closes a window opened with ShowDialog and becomes that call's return value. A
            // window opened with Show throws InvalidOperationException here instead.
            DialogResult = true;
        }
    }

    /// <summary>Its layout is SPIFlashWindow_NX1.xaml.</summary>
    public partial class SPIFlashWindow_NX1 : Window
    {
        public SPIFlashWindow_NX1()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is SPIFlashWindow_NX1EF.xaml.</summary>
    public partial class SPIFlashWindow_NX1EF : Window
    {
        public SPIFlashWindow_NX1EF()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is SPIFlashWindow_NY6.xaml.</summary>
    public partial class SPIFlashWindow_NY6 : Window
    {
        public SPIFlashWindow_NY6()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
