/*
 * Window code-behind that loads its XAML, then passes a new HwOptionNy9SViewModel, the config and
 * the project name to the HwOptionWindow base setup.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9S.ViewModel;
using Quaneno.Core;
using System.Windows;
using System.Windows.Input;
using Quaneno.Chips.Gui.Microns;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9S.View
{
    /// <summary>
    /// HwOptionNy9SWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HwOptionNy9SWindow : HwOptionWindow
    {
        public HwOptionNy9SWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode, string projectName)
        {
            InitializeComponent();
            base.Initialize(new HwOptionNy9SViewModel(maskRom, config), config, projectName, "");
        }

        private void DataGridMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the mouse-down handled stops the routed event from reaching later handlers
            // along its route.
            e.Handled = true;
        }
    }
}
