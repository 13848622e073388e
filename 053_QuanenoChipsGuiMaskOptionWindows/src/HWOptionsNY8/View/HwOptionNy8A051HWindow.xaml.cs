/*
 * Builds the A051H mask-option window in the same order, with its own view model, then disables
 * all three crystal oscillator choices.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// HwOptionNY8A051HWindow.xaml 的互動邏輯
    /// </summary>
    public partial class HwOptionNy8A051HWindow : HwOptionWindow
    {
        public HwOptionNy8A051HWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false,string projectName = "")
        {
            InitializeComponent();
            Initialize(new HwOptionNy8A051HViewModel(maskRom,config, isEngineerMode, isQuanenoEngineerMode), config,projectName);
            OscFrequencyView.HighOscHxt.IsEnabled = false;
            OscFrequencyView.HighOscXt.IsEnabled = false;
            OscFrequencyView.LowOscLxt.IsEnabled = false;

            // Auto width makes this column take only the width its content needs.
            ChangableColumnDef.Width = System.Windows.GridLength.Auto;
        }
    }

}
