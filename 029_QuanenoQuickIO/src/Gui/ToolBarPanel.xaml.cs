/*
 * Code-behind for the toolbar control; it only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// ToolBarPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class ToolBarPanel : UserControl
    {
        public ToolBarPanel()
        {
            InitializeComponent();
        }
    }
}
