/*
 * Code-behind for a sentences panel built on NY2Panel; its constructor only loads the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// NY2AASentencesPanel.xaml 的互動邏輯
    /// </summary>
    public partial class NY2AASentencesPanel : NY2Panel
    {
        public NY2AASentencesPanel()
        {
            InitializeComponent();
        }
    }
}
