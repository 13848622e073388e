using System.Windows;

namespace Quaneno.QCode.Wpf.View.Memory
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class MemoryWindow : Window
    {
        public MemoryWindow()
        {
            Title = "Memory";
        }
    }
}
