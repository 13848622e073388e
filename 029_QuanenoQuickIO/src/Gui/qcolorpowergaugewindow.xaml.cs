/*
 * Code-behind for the power gauge colour window; moving the mouse hides tool tips on every colour
 * picker panel not under the pointer.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.Quick_IO.Factory;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// QColorPowerGaugeWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class QColorPowerGaugeWindow : BaseWindow
    {
        public QColorPowerGaugeWindow()
        {
            InitializeComponent();
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Only Grid senders are searched, and the panel under the pointer is left alone.
            if (sender is Grid grid) foreach (var item in DependencyFactory.GetChildOfTypes<ColorRoundPickerPanel>(grid).Where(panel => !panel.IsMouseOver)) item.CollapsedToolTip();
        }
    }
}
