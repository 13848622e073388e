/*
 * Sentences panel on NY2Panel, which gives it the protected ComboBox selection handler; the
 * constructor just loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// NY2BASentencesPanel.xaml 的互動邏輯
    /// </summary>
    public partial class NY2BASentencesPanel : NY2Panel
    {
        public NY2BASentencesPanel()
        {
            InitializeComponent();
        }
    }
}
