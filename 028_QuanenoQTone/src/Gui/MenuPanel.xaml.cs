/*
 * Code-behind for a XAML-defined user control whose constructor only builds the markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// MenuPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class MenuPanel : UserControl
    {
        public MenuPanel()
        {
            InitializeComponent();
        }
    }
}
