/*
 * Opens the same NY8 option set as a standalone window. It builds a view model and hands it, with
 * the config and project name, to the base window's Initialize. It then sizes the Schmitt column
 * to content. Unlike the embedded control, it does no per-id grid spanning and only disables the
 * crystal oscillator choices.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// HwOptionNy8B062EWindow.xaml 的互動邏輯
    /// </summary>
    public partial class HwOptionNy8B062EWindow : HwOptionWindow
    {
        public HwOptionNy8B062EWindow(
            IMicronMaskRom maskRom, 
            MaskOptionWindowConfig config, 
            bool isEngineerMode = false, 
            bool isQuanenoEngineerMode = false,
            string projectName = "")
        {
            // This must run before the lines below, because InputVoltageLevelView and
            // OscFrequencyView are only created when the XAML loads.
            InitializeComponent();

            Initialize(
                new HwOptionNy8B062EViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode),
                config,
                projectName);
            
            InputVoltageLevelView.SchmittColumnDef.Width = GridLength.Auto;

            // Ny8B056D and Ny8B058D have their crystal oscillator choices disabled, as in the
            // embedded control.
            if (maskRom.Id == MaskRomId.Ny8B056D || maskRom.Id == MaskRomId.Ny8B058D)
            {
                OscFrequencyView.HighOscHxt.IsEnabled = false;
                OscFrequencyView.HighOscXt.IsEnabled = false;
                OscFrequencyView.LowOscLxt.IsEnabled = false;
            }
        }
    }
}
