/*
 * Code-behind for an options UserControl; the constructor only loads the XAML markup and adds no
 * logic.
 */
using System.Windows.Controls;
using Quaneno.Core;
using Quaneno.Gui;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// NY2BAOptionsPanel.xaml 的互動邏輯
    /// </summary>
    public partial class NY2BAOptionsPanel : UserControl
    {
        public NY2BAOptionsPanel()
        {
            InitializeComponent();
        }
    }
}
