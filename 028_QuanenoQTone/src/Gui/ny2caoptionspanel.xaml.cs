/*
 * Options UserControl code-behind whose only work is loading its XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// NY2CAOptionsPanel.xaml 的互動邏輯
    /// </summary>
    public partial class NY2CAOptionsPanel : UserControl
    {
        public NY2CAOptionsPanel()
        {
            InitializeComponent();
        }
    }
}
