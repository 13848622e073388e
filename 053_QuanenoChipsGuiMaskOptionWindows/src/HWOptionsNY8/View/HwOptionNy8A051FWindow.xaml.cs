/*
 * Builds the NY8 A051F option window in the same order as the BCD window, using
 * HwOptionNy8A051FViewModel: load the XAML, call the inherited Initialize, then disable the HXT,
 * XT and LXT oscillator options.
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
    /// HwOptionNy8A051FWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HwOptionNy8A051FWindow : HwOptionWindow
    {
        public HwOptionNy8A051FWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false, string projectName = "")
        {
            InitializeComponent();
            Initialize(
                new HwOptionNy8A051FViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode),
                config,
                projectName);
            OscFrequencyView.HighOscHxt.IsEnabled = false;
            OscFrequencyView.HighOscXt.IsEnabled = false;
            OscFrequencyView.LowOscLxt.IsEnabled = false;
            // Auto sizes this column to its content, replacing whatever width the XAML gave it;
            // unlike the BCD window, no margins are changed here.
            ChangableColumnDef.Width = GridLength.Auto;
        }
    }
}
