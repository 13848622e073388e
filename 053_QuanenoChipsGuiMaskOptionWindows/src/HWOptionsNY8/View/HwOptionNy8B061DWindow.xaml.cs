/*
 * Code-behind for the NY8B061D hardware option window, set up like the B060D window but passing an
 * HwOptionNy8B062DViewModel to the base HwOptionWindow and resizing the Schmitt column of the
 * input voltage view.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// HwOptionNy8B061DWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HwOptionNy8B061DWindow : HwOptionWindow
    {
        public HwOptionNy8B061DWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false, string projectName = "")
        {
            InitializeComponent();
            Initialize(new HwOptionNy8B062DViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode), config, projectName, "");
            OscFrequencyView.HighOscHxt.IsEnabled = false;
            OscFrequencyView.HighOscXt.IsEnabled = false;
            OscFrequencyView.LowOscLxt.IsEnabled = false;
            // GridLength.Auto makes the Schmitt column take the width of its content, replacing
            // whatever width the shared input voltage view declares for it.
            InputVoltageLevelView.SchmittColumnDef.Width = GridLength.Auto;
        }
    }
}
