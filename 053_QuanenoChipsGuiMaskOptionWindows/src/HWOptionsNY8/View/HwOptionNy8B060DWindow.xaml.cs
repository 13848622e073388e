/*
 * Code-behind for the NY8B060D hardware option window: it loads the XAML, hands a new B060D view
 * model, the config and the project name to the base HwOptionWindow, then disables three
 * oscillator choices.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// HwOptionNy8B060DWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HwOptionNy8B060DWindow : HwOptionWindow
    {
        public HwOptionNy8B060DWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false, string projectName = "")
        {
            InitializeComponent();
            Initialize(new HwOptionNy8B060DViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode), config, projectName, "");
            // Must follow InitializeComponent, which creates OscFrequencyView; the three options
            // stay shown but cannot be selected.
            OscFrequencyView.HighOscHxt.IsEnabled = false;
            OscFrequencyView.HighOscXt.IsEnabled = false;
            OscFrequencyView.LowOscLxt.IsEnabled = false;
        }
    }
}
