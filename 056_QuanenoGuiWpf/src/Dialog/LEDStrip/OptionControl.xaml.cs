/*
 * Code-behind for the LED strip option control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Quaneno.Gui.Wpf.Dialog.LEDStrip
{
    /// <summary>
    /// OptionControl.xaml の相互作用ロジック
    /// </summary>
    public partial class OptionControl : UserControl
    {
        public OptionControl()
        {
            InitializeComponent();
        }
    }
}
