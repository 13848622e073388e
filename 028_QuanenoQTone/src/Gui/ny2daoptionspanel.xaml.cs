/*
 * Code-behind for an options UserControl; its constructor only calls InitializeComponent to build
 * the markup.
 */
using System.Windows.Controls;
using Quaneno.Core;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// NY2DAOptionsPanel.xaml 的互動邏輯
    /// </summary>
    public partial class NY2DAOptionsPanel : UserControl
    {
        public NY2DAOptionsPanel()
        {
            InitializeComponent();
        }
    }
}
