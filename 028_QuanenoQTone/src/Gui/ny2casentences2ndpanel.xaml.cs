/*
 * Second sentences panel built on NY2Panel; the constructor only runs InitializeComponent to build
 * the tree defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// NY2CASentences2ndPanel.xaml 的互動邏輯
    /// </summary>
    public partial class NY2CASentences2ndPanel : NY2Panel
    {
        public NY2CASentences2ndPanel()
        {
            InitializeComponent();
        }
    }
}
