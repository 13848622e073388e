using System.Windows;

namespace Quaneno.QCode.Wpf.View.VR
{
    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class VRComboWindow : Window
    {
        public VRComboWindow()
        {
            Title = "VRCombo";
        }
    }

    /// <summary>
    /// Dialog window. Its layout (XAML) is not in this commit: the window only carries the view
    /// model that the caller sets as DataContext.
    /// </summary>
    public partial class VRFileWindow : Window
    {
        public VRFileWindow()
        {
            Title = "VRFile";
        }
    }
}
