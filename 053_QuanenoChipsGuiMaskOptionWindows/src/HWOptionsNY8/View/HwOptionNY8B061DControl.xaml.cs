/*
 * Loads the B061D panel's XAML, binds a new HwOptionNy8B062DViewModel built from the mask ROM,
 * config and mode flags, and disables three oscillator choices.
 */
using System.Windows.Controls;
using Quaneno.Core;
using Quaneno.Chips.Gui.Microns;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
	/// <summary>
	/// HwOptionNy8B061DControl.xaml 的交互逻辑
	/// </summary>
	public partial class HwOptionNy8B061DControl : UserControl
    {
        public HwOptionNy8B061DControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            this.InitializeComponent();
			Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.HwOptionNy8B062DViewModel d = new Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.HwOptionNy8B062DViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
			base.DataContext = d;
			OscFrequencyView.HighOscHxt.IsEnabled = false;
			OscFrequencyView.HighOscXt.IsEnabled = false;
			OscFrequencyView.LowOscLxt.IsEnabled = false;
			// Auto ignores the 0.0, so the Schmitt column inside the InputVoltageLevelView child
			// sizes itself to fit its content.
			InputVoltageLevelView.SchmittColumnDef.Width = new System.Windows.GridLength(0.0, System.Windows.GridUnitType.Auto);
		}
	}
}
