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
            DialogResult = true;
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class SPIFlashWindow_NX1 : Window
    {
        public SPIFlashWindow_NX1()
        {
            Title = "SPIFlash NX1";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class SPIFlashWindow_NX1EF : Window
    {
        public SPIFlashWindow_NX1EF()
        {
            Title = "SPIFlash NX1EF";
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
