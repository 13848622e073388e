/*
 * Code-behind for a WPF user control that builds an HwOptionNy8A051HViewModel from the mask ROM,
 * window config and both engineer-mode flags and sets it as the DataContext. It then disables
 * three oscillator choices and lets one grid column size to its content.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View.HwOptionNy8A051HControl 的互動邏輯
    /// </summary>
    public partial  class HwOptionNy8A051HControl : UserControl
    {
        public HwOptionNy8A051HControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();
            HwOptionNy8A051HViewModel viewModel = new HwOptionNy8A051HViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            DataContext = viewModel;
            // These named parts are created by InitializeComponent, so they can only be changed
            // after it has run.
            OscFrequencyView.HighOscHxt.IsEnabled = false;
            OscFrequencyView.HighOscXt.IsEnabled = false;
            OscFrequencyView.LowOscLxt.IsEnabled = false;
            ChangableColumnDef.Width = GridLength.Auto;

        }
    }
}
