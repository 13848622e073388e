using System.Windows;

namespace Quaneno.QCode.Wpf.View.Option
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class PackageTest : Window
    {
        public PackageTest()
        {
            Title = "Package Test";
        }
    }
}
