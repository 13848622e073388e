/*
 * Builds the mask-option window for one chip variant: it loads the XAML layout, passes a view
 * model built from the mask ROM, config and engineer-mode flags to the shared Initialize, then
 * adjusts the oscillator and trigger-level subviews.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Core;
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using System.Windows;
using Quaneno.Chips.Gui.Microns;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    public partial class HwOptionNy8A051EWindow
    {
        public HwOptionNy8A051EWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config
                , bool isEngineerMode = false, bool isQuanenoEngineerMode = false, string projectName = "")
        {
            // Must run first, because the named subviews used below are created here.
            InitializeComponent();

            Initialize(new HwOptionNy8A051EViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode), config
                , projectName, "");

            // Set after Initialize so these states are applied last: the two high-oscillator
            // options are turned off and the low one on.
            OscFrequencyView.HighOscHxt.IsEnabled = false;
            OscFrequencyView.HighOscXt.IsEnabled = false;
            OscFrequencyView.LowOscLxt.IsEnabled = true;
            // Auto width sizes the Schmitt column to its content.
            TriggerLevelView.SchmittColumnDef.Width = GridLength.Auto;
        }
    }
}
