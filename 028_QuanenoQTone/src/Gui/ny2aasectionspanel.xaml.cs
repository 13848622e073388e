/*
 * Code-behind for a XAML sections panel derived from IPanel; construction only builds the markup
 * through InitializeComponent.
 */
using Quaneno.QTone.Core;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// NY2AASectionsPanel.xaml 的互動邏輯
    /// </summary>
    public partial class NY2AASectionsPanel : IPanel
    {
        public NY2AASectionsPanel()
        {
            InitializeComponent();
        }
    }
}
