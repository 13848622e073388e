/*
 * Code-behind for the route colour window; its mouse-move handler collapses the tool tips of
 * colour picker panels the pointer has left.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.Quick_IO.Factory;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// QColorOnRouteWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class QColorOnRouteWindow : BaseWindow
    {
        public QColorOnRouteWindow()
        {
            InitializeComponent();
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Panels under the pointer keep their tool tip, and a sender that is not a Grid is
            // ignored.
            if (sender is Grid grid) foreach (var item in DependencyFactory.GetChildOfTypes<ColorRoundPickerPanel>(grid).Where(panel => !panel.IsMouseOver)) item.CollapsedToolTip();
        }
    }
}
