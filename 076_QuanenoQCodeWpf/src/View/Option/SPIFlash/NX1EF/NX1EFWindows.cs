using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.SPIFlash.NX1EF
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class SPIFlashWindow_NX11FS23A : Window
    {
        public SPIFlashWindow_NX11FS23A()
        {
            Title = "SPIFlash NX11FS23A";
        }
    }
}
