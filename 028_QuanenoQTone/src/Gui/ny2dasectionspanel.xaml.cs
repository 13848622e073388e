/*
 * Sections panel code-behind derived from IPanel; the constructor's only job is loading the XAML
 * markup.
 */
using Quaneno.QTone.Core;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// NY2DASectionsPanel.xaml 的互動邏輯
    /// </summary>
    public partial class NY2DASectionsPanel : IPanel
    {
        public NY2DASectionsPanel()
        {
            InitializeComponent();
        }
    }
}
