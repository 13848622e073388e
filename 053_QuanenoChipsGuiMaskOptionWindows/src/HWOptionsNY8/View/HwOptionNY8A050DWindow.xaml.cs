/*
 * Opens the mask-option window for this chip variant by building its view model from the mask ROM,
 * config and engineer flags, handing it to the base Initialize with the project name, then greying
 * out three oscillator choices and auto-sizing two grid columns.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.UserControls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    public partial class HwOptionNy8A050DWindow : HwOptionWindow
    {
        public HwOptionNy8A050DWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config,
            bool isEngineerMode = false, bool isQuanenoEngineerMode = false, string projectName = "")
        {
            // Must run first, because OscFrequencyView, startupTime and ChangableColumnDef exist
            // only after it.
            InitializeComponent();
            Initialize(new HwOptionNy8A050DViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode),
                config, projectName, "");

            // These are set after Initialize, so they are the last word on these controls.
            OscFrequencyView.HighOscHxt.IsEnabled = false;
            OscFrequencyView.HighOscXt.IsEnabled = false;
            OscFrequencyView.LowOscLxt.IsEnabled = false;
            startupTime.LowestColumn.Width = GridLength.Auto;
            ChangableColumnDef.Width = GridLength.Auto;         
        }
    }
}
