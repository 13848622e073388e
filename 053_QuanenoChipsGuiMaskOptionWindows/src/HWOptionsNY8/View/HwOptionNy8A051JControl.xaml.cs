/*
 * Code-behind shared by several mask ROM IDs. It loads the XAML, binds an
 * HwOptionNy8A051JViewModel, and then adjusts the oscillator options and the input-type layout to
 * match maskRom.Id. It finishes by passing the config's culture to the LVR view.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View {
    /// <summary>
    ///     HwOptionNY8A051JControl.xaml 的互動邏輯
    /// </summary>
    public partial class HwOptionNy8A051JControl {
        public HwOptionNy8A051JControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode) {
            InitializeComponent();
            var viewModel = new HwOptionNy8A051JViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            DataContext = viewModel;
            OscFrequencyView.HighOscHxt.IsEnabled = false;
            // Only NY8A051H also disables HighOscXt and LowOscLxt. For any other ID this
            // constructor leaves them unchanged.
            if (maskRom.Id == MaskRomId.NY8A051H)
            {
                OscFrequencyView.HighOscXt.IsEnabled = false;
                OscFrequencyView.LowOscLxt.IsEnabled = false;
            }
            // For NY8A053E, InputType is shown and BuildInCap moves to grid column 1 with zero
            // margin so the two sit side by side. Every other ID collapses InputType instead.
            if (maskRom.Id == MaskRomId.NY8A053E)
            {
                InputType.Visibility = Visibility.Visible;
                Grid.SetColumn(BuildInCap,1);
                BuildInCap.Margin = new Thickness(0);
            }
            else
            {
                InputType.Visibility = Visibility.Collapsed;
            }
            // Hands config.CultureString to the LVR view so it can set up its display language.
            LvrView.InitializeLanguage(config.CultureString);
        }
    }
}
