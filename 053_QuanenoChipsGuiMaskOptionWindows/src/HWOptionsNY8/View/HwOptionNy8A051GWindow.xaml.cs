/*
 * Builds the mask-option window for the A051G chip: after the XAML loads, the shared
 * HwOptionWindow setup gets a new A051G view model carrying the mask ROM, config and mode flags,
 * and then only the low crystal oscillator choice stays enabled.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// HwOptionNY8A051GWindow.xaml 的互動邏輯
    /// </summary>
    public partial class HwOptionNy8A051GWindow : HwOptionWindow
    {
        public HwOptionNy8A051GWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false, string projectName = "")
        {
            InitializeComponent();
            Initialize(new HwOptionNy8A051GViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode), config, projectName);
            // These switches run after Initialize, so they replace any enabled state that setup
            // gave these oscillator controls.
            OscFrequencyView.HighOscHxt.IsEnabled = false;
            OscFrequencyView.HighOscXt.IsEnabled = false;
            OscFrequencyView.LowOscLxt.IsEnabled = (true);
        }
    }
}
