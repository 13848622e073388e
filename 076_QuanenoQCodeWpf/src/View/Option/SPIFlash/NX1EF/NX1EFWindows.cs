using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option.SPIFlash.NX1EF
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class SPIFlashWindow_NX11FS23A : Window
    {
        public SPIFlashWindow_NX11FS23A()
        {
            Title = "SPIFlash NX11FS23A";
        }
    }
}
