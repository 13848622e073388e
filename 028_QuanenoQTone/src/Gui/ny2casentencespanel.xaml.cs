/*
 * Code-behind for a sentences panel on NY2Panel; construction does nothing beyond loading the XAML
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// NY2CASentencesPanel.xaml 的互動邏輯
    /// </summary>
    public partial class NY2CASentencesPanel : NY2Panel
    {
        public NY2CASentencesPanel()
        {
            InitializeComponent();
        }
    }
}
