using System.Windows;

namespace Quaneno.QCode.Wpf.View.SPIFile
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class SPIFileWindow : Window
    {
        public SPIFileWindow()
        {
            Title = "SPIFile";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class SPIFileWindow_NX1 : Window
    {
        public SPIFileWindow_NX1()
        {
            Title = "SPIFile NX1";
        }
    }
}
