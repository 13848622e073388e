/*
 * Builds the NY8 A051/053A option window directly on HwOptionNy8ViewModelBase rather than on a
 * chip-specific view model. It passes the mask ROM, config and mode flags to the inherited
 * Initialize, then compacts the layout, and it disables no oscillator options.
 */
using System.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    public partial class HwOptionNy8A051_053AWindow
    {
        public HwOptionNy8A051_053AWindow(
            IMicronMaskRom maskRom,
            MaskOptionWindowConfig config,
            bool isEngineerMode = false,
            bool isQuanenoEngineerMode = false,
            string projectName = "")
        {
            this.InitializeComponent();
            this.Initialize(
                new HwOptionNy8ViewModelBase(maskRom, config, isEngineerMode, isQuanenoEngineerMode),
                config,
                projectName);

            this.ChangeLayoutHeight();
        }

        private void ChangeLayoutHeight()
        {
            // All top and bottom margins here are zero, tighter than the 5 and 1 used by the BCD
            // and BD windows; only noiseFilter keeps its left inset of 5.
            noiseFilter.Margin = new Thickness(5, 0, 0, 0);
            startupTime.Margin = new Thickness(0, 0, 0, 0);
            irCurrent.Margin = new Thickness(0, 0, 0, 0);
            startupTime.LowColumn.Width = GridLength.Auto;
            startupTime.LowestColumn.Width = GridLength.Auto;
        }
    }
}
