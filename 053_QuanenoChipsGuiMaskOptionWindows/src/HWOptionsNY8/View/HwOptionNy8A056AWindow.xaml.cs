/*
 * Builds this variant's option window from the mask ROM and config, then resets three named
 * controls' margins once the markup has created them.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    public partial class HwOptionNy8A056AWindow : HwOptionWindow
    {
        public HwOptionNy8A056AWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false, string projectName = "")
        {
            InitializeComponent();
            // projectName goes only to the base Initialize; the view model gets the ROM, config
            // and both mode flags.
            this.Initialize(new HwOptionNy8A056AViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode), config, projectName);
            // Thickness runs left, top, right, bottom, so each control gets 5 above and 1 below,
            // and only noiseFilter is indented 5.
            this.noiseFilter.Margin = new System.Windows.Thickness(5, 5, 0, 1);
            this.startupTime.Margin = new System.Windows.Thickness(0, 5, 0, 1);
            this.irCurrent.Margin = new System.Windows.Thickness(0, 5, 0, 1);
        }
    }
}
