using System.Windows;

namespace Quaneno.QCode.Wpf.View.IOExpander.Generate
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class BinGeneratorWindow : Window
    {
        public BinGeneratorWindow()
        {
            Title = "Bin Generator";
        }
    }
}
