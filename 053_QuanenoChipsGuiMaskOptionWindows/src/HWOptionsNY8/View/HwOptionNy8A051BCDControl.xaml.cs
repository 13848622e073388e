/*
 * Code-behind for a WPF user control that builds its XAML tree, then sets as DataContext an
 * HwOptionNy8A051BCDViewModel made from the mask ROM, window config and both engineer-mode flags.
 * It disables all three oscillator choices and then tightens the layout.
 */
using System.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View {
    public partial class HwOptionNy8A051BCDControl {
        public HwOptionNy8A051BCDControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode) {
            InitializeComponent();
            var viewModel = new HwOptionNy8A051BCDViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            DataContext = viewModel;

            OscFrequencyView.HighOscHxt.IsEnabled = false;
            OscFrequencyView.HighOscXt.IsEnabled = false;
            OscFrequencyView.LowOscLxt.IsEnabled = false;
            ChangeLayoutHeight();
        }

        /// <summary>
        /// Shortens spacing by setting top margins of 5 on the three option groups, and lets the
        /// Schmitt column take only the width of its content.
        /// </summary>
        private void ChangeLayoutHeight() {
            noiseFilter.Margin = new Thickness(5, 5, 0, 1);
            startupTime.Margin = new Thickness(0, 5, 0, 1);
            irCurrent.Margin = new Thickness(0, 5, 0, 1);
            TriggerLevelView.SchmittColumnDef.Width = GridLength.Auto;
        }
    }
}
