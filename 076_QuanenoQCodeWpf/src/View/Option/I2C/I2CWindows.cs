/*
 * Code-behind for the I2C window and its NX1 variant; each constructor only loads its own XAML
 * layout.
 */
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

    /// <summary>Its layout is I2CWindow_NX1.xaml.</summary>
    public partial class I2CWindow_NX1 : Window
    {
        public I2CWindow_NX1()
        {
            InitializeComponent();
        }
    }
}
