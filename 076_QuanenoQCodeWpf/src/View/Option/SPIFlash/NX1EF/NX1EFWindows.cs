/*
 * Code-behind for a single dialog window whose constructor only loads its XAML layout, with no
 * handlers.
 */
using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.SPIFlash.NX1EF
{
    /// <summary>Its layout is SPIFlashWindow_NX11FS23A.xaml.</summary>
    public partial class SPIFlashWindow_NX11FS23A : Window
    {
        public SPIFlashWindow_NX11FS23A()
        {
            InitializeComponent();
        }
    }
}
