/*
 * WPF user control whose constructor just builds the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// MenuPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MenuPanel : UserControl
    {
        public MenuPanel()
        {
            InitializeComponent();
        }
    }
}
