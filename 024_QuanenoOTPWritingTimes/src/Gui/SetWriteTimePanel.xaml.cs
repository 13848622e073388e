/*
 * Code-behind for a user control; the constructor only loads its XAML-defined layout and bindings
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace Quaneno.OTP_Writing_Times.Gui
{
    /// <summary>
    /// SetWriteTimePanel.xaml の相互作用ロジック
    /// </summary>
    public partial class SetWriteTimePanel : UserControl
    {
        public SetWriteTimePanel()
        {
            InitializeComponent();
        }
    }
}
