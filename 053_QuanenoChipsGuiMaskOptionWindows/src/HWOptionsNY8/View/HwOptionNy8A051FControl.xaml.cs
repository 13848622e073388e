/*
 * Code-behind that loads the control's XAML and binds it to an HwOptionNy8A051FViewModel built
 * from the mask ROM, config and mode flags. It then disables all three oscillator choices.
 */
using System.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View {
    /// <summary>
    ///     HwOptionNY8A051FControl.xaml 的互動邏輯
    /// </summary>
    public partial class HwOptionNy8A051FControl {
        public HwOptionNy8A051FControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode) {
            InitializeComponent();
            var viewModel = new HwOptionNy8A051FViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            DataContext = viewModel;
            OscFrequencyView.HighOscHxt.IsEnabled = false;
            OscFrequencyView.HighOscXt.IsEnabled = false;
            OscFrequencyView.LowOscLxt.IsEnabled = false;
            // Unlike the sibling controls, the auto width goes on this control's own
            // ChangableColumnDef, not on a column inside TriggerLevelView.
            ChangableColumnDef.Width = GridLength.Auto;
        }
    }
}
