/*
 * Code-behind for the gamma adjust window; it only loads its XAML on the shared base window.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// GammaAdjustWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class GammaAdjustWindow : BaseWindow
    {
        public GammaAdjustWindow()
        {
            InitializeComponent();
        }
    }
}
