/*
 * Code-behind for a sentences panel built on NY2Panel; its constructor only builds the
 * XAML-defined controls.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// NY2DASentencesPanel.xaml 的互動邏輯
    /// </summary>
    public partial class NY2DASentencesPanel : NY2Panel
    {
        public NY2DASentencesPanel()
        {
            InitializeComponent();
        }
    }
}
