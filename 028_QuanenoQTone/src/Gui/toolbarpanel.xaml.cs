/*
 * ToolBar UserControl code-behind that only loads its XAML markup on construction.
 */
using System.Windows.Controls;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// ToolBarPanel.xaml 的互動邏輯
    /// </summary>
    public partial class ToolBarPanel : UserControl
    {
        public ToolBarPanel()
        {
            InitializeComponent();
        }
    }
}
