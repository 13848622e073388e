/*
 * Code-behind for a toolbar panel user control whose only logic loads its XAML-defined content.
 */
namespace Quaneno.Gui.Wpf
{
    using System.Windows.Controls;

    /// <summary>
    /// HexEditorToolBarPanel.xaml 的互動邏輯
    /// </summary>
    public partial class HexEditorToolBarPanel : UserControl
    {
        public HexEditorToolBarPanel()
        {
            this.InitializeComponent();
        }
    }
}
