/*
 * Code-behind that loads the control's XAML and binds it to an HwOptionNy8A051GViewModel built
 * from the mask ROM, config and mode flags. It disables both high oscillator choices.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View {
    /// <summary>
    ///     HwOptionNY8A051GControl.xaml 的互動邏輯
    /// </summary>
    public partial class HwOptionNy8A051GControl {
        public HwOptionNy8A051GControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode) {
            InitializeComponent();
            var viewModel = new HwOptionNy8A051GViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            DataContext = viewModel;
            OscFrequencyView.HighOscHxt.IsEnabled = false;
            OscFrequencyView.HighOscXt.IsEnabled = false;
            // LowOscLxt is the only oscillator choice this constructor leaves enabled.
            OscFrequencyView.LowOscLxt.IsEnabled = true;
        }
    }
}
