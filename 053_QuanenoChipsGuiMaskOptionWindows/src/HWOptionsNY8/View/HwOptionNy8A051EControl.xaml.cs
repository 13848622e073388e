/*
 * Code-behind that loads the control's XAML and binds it to an HwOptionNy8A051EViewModel built
 * from the mask ROM, config and mode flags. It then disables HighOscHxt and HighOscXt while
 * leaving LowOscLxt selectable.
 */
using System.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View {
    /// <summary>
    ///     HwOptionNY8A051EControl.xaml 的互動邏輯
    /// </summary>
    public partial class HwOptionNy8A051EControl {
        public HwOptionNy8A051EControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode) {
            InitializeComponent();
            var viewModel = new HwOptionNy8A051EViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            DataContext = viewModel;
            OscFrequencyView.HighOscHxt.IsEnabled = false;
            OscFrequencyView.HighOscXt.IsEnabled = false;
            OscFrequencyView.LowOscLxt.IsEnabled = true;
            // GridLength.Auto sizes the Schmitt column to its content rather than to a fixed or
            // star width.
            TriggerLevelView.SchmittColumnDef.Width = GridLength.Auto;
        }
    }
}
