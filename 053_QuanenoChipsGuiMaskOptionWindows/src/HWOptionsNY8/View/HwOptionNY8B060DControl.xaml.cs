/*
 * Builds the B060D option panel: it loads the XAML, binds a new view model made from the mask ROM,
 * config and mode flags, and disables three oscillator choices.
 */
using System.Windows.Controls;
using Quaneno.Core;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
	/// <summary>
	/// HwOptionNy8B060DControl.xaml 的交互逻辑
	/// </summary>
	public partial class HwOptionNy8B060DControl : UserControl
	{
		public HwOptionNy8B060DControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
		{
			this.InitializeComponent();
			HwOptionNy8B060DViewModel d = new HwOptionNy8B060DViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
			// Set after loading, so the XAML bindings resolve against this view model.
			base.DataContext = d;
			OscFrequencyView.HighOscHxt.IsEnabled = false;
			OscFrequencyView.HighOscXt.IsEnabled = false;
			OscFrequencyView.LowOscLxt.IsEnabled = false;
		}
	}
}
