/*
 * Code-behind for a user control; the constructor only loads the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Quaneno.OTP_Writing_Times.Gui
{
    /// <summary>
    /// DetailPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class DetailPanel : UserControl
    {
        public DetailPanel()
        {
            InitializeComponent();
        }
    }
}
