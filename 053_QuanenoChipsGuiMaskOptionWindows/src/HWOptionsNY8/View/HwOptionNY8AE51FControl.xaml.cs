/*
 * Builds the AE51F option panel: after loading the XAML it binds a new HwOptionNy8AE51FViewModel,
 * turns off the HighOscHxt, HighOscXt and LowOscLxt choices, and sizes one column to its content.
 */
using System.Windows.Controls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
	/// <summary>
	/// HwOptionNy8AE51FControl.xaml 的交互逻辑
	/// </summary>
	public partial class HwOptionNy8AE51FControl : UserControl
	{
		public HwOptionNy8AE51FControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
		{
			this.InitializeComponent();
			HwOptionNy8AE51FViewModel d = new HwOptionNy8AE51FViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
			base.DataContext = d;
			OscFrequencyView.HighOscHxt.IsEnabled = false;
			OscFrequencyView.HighOscXt.IsEnabled = false;
			OscFrequencyView.LowOscLxt.IsEnabled = false;
			// With GridUnitType.Auto the 0.0 is ignored, so the column takes the width of its
			// content.
			ChangableColumnDef.Width = new System.Windows.GridLength(0.0, System.Windows.GridUnitType.Auto);
		}
	}
}
