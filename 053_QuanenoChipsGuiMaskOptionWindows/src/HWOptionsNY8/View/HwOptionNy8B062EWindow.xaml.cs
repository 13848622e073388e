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
            // Runs before Initialize and the named-element changes below, which need the loaded
            // XAML.
            InitializeComponent();

            Initialize(
                new HwOptionNy8B062EViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode),
                config,
                projectName);
            
            InputVoltageLevelView.SchmittColumnDef.Width = GridLength.Auto;

            // Only Ny8B056D has its crystal oscillator choices disabled in this window. The
            // embedded control also disables them for Ny8B058D.
            if (maskRom.Id == MaskRomId.Ny8B056D)
            {
                OscFrequencyView.HighOscHxt.IsEnabled = false;
                OscFrequencyView.HighOscXt.IsEnabled = false;
                OscFrequencyView.LowOscLxt.IsEnabled = false;
            }
        }
    }
}
