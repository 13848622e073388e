/*
 * Code-behind for the single string control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Quaneno.Gui.Wpf.Dialog.LEDStrip
{
    /// <summary>
    /// SingleStringControl.xaml の相互作用ロジック
    /// </summary>
    public partial class SingleStringControl : UserControl
    {
        public SingleStringControl()
        {
            InitializeComponent();
        }
    }
}
