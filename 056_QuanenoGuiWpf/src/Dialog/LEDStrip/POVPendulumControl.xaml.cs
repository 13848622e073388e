/*
 * Code-behind for the POV pendulum control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Quaneno.Gui.Wpf.Dialog.LEDStrip
{
    /// <summary>
    /// POVPendulumControl.xaml の相互作用ロジック
    /// </summary>
    public partial class POVPendulumControl : UserControl
    {
        public POVPendulumControl()
        {
            InitializeComponent();
        }
    }
}
