/*
 * Creates the view model from the mask ROM, config and the two mode flags and makes it the
 * DataContext, then disables three oscillator choices in the embedded frequency view and sizes two
 * grid columns to their content.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// HwOptionNy8A050DControl.xaml の相互作用ロジック
    /// </summary>
    public partial class HwOptionNy8A050DControl : UserControl
    {
        public HwOptionNy8A050DControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();
            var vm = new HwOptionNy8A050DViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            DataContext = vm;
            // These named elements exist only after InitializeComponent, so these settings must
            // follow it.
            OscFrequencyView.HighOscHxt.IsEnabled = false;
            OscFrequencyView.HighOscXt.IsEnabled = false;
            OscFrequencyView.LowOscLxt.IsEnabled = false;
            startupTime.LowestColumn.Width = GridLength.Auto;
            ChangableColumnDef.Width = GridLength.Auto;
        }
    }
}
