/*
 * Code-behind for the scrolling text control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Quaneno.Gui.Wpf.Dialog.LEDStrip
{
    /// <summary>
    /// ScrollingTextControl.xaml の相互作用ロジック
    /// </summary>
    public partial class ScrollingTextControl : UserControl
    {
        public ScrollingTextControl()
        {
            InitializeComponent();
        }
    }
}
