using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.I2C
{
    /// <summary>Its layout is I2CWindow.xaml.</summary>
    public partial class I2CWindow : Window
    {
        public I2CWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class I2CWindow_NX1 : Window
    {
        public I2CWindow_NX1()
        {
            Title = "I2C NX1";
        }
    }
}
