/*
 * Code-behind for a XAML-defined user control whose constructor only calls InitializeComponent to
 * build its visual tree from the markup.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.QTone.Factory;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// NY2AAEnvelopePatchPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class NY2AAEnvelopePatchPanel : UserControl
    {
        public NY2AAEnvelopePatchPanel()
        {
            InitializeComponent();
        }
    }
}
