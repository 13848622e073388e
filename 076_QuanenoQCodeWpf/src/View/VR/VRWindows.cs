using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QCode.Wpf.View.VR
{
    /// <summary>Its layout is VRComboWindow.xaml.</summary>
    public partial class VRComboWindow : Window
    {
        public VRComboWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is VRFileWindow.xaml.</summary>
    public partial class VRFileWindow : Window
    {
        public VRFileWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>Its layout is ComboStateControl.xaml (one per tab of VRComboWindow).</summary>
    public partial class ComboStateControl : UserControl
    {
        public ComboStateControl()
        {
            InitializeComponent();
        }
    }
}
