using System.Windows;
using System.Windows.Controls;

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

    /// <summary>Its layout (XAML) is not in the sources: this plain control only carries the combo model its caller sets as DataContext (one per tab of VRComboWindow).</summary>
    public partial class ComboStateControl : UserControl
    {
    }
}
