using System.Windows;

namespace Quaneno.QCode.Wpf.View.VR
{
    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class VRComboWindow : Window
    {
        public VRComboWindow()
        {
            Title = "VRCombo";
        }
    }

    /// <summary>Its layout (XAML) is not in the sources: this plain window only carries the view model its caller sets as DataContext.</summary>
    public partial class VRFileWindow : Window
    {
        public VRFileWindow()
        {
            Title = "VRFile";
        }
    }
}
