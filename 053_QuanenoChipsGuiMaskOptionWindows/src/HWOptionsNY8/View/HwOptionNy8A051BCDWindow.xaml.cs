/*
 * Builds the NY8 A051BCD option window. Once the XAML is loaded, a HwOptionNy8A051BCDViewModel
 * made from the mask ROM, config and both mode flags goes to the inherited Initialize along with
 * the config and project name. It then disables three oscillator choices and tightens the spacing,
 * which needs the named controls that InitializeComponent creates.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// HwOptionNy8A051BCDWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HwOptionNy8A051BCDWindow : HwOptionWindow
    {
        public HwOptionNy8A051BCDWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false, string projectName = "")
        {
            InitializeComponent();
            Initialize(
                new HwOptionNy8A051BCDViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode),
                config,
                projectName);
            OscFrequencyView.HighOscHxt.IsEnabled = false;
            OscFrequencyView.HighOscXt.IsEnabled = false;
            OscFrequencyView.LowOscLxt.IsEnabled = false;
            this.ChangeLayoutHeight();
        }

        private void ChangeLayoutHeight()
        {
            // Thickness takes left, top, right and bottom, so all three panels get a top margin of
            // 5 and a bottom margin of 1, and only noiseFilter gets a left inset of 5.
            noiseFilter.Margin = new Thickness(5, 5, 0, 1);
            startupTime.Margin = new Thickness(0, 5, 0, 1);
            irCurrent.Margin = new Thickness(0, 5, 0, 1);
            TriggerLevelView.SchmittColumnDef.Width = GridLength.Auto;
        }
    }
}
