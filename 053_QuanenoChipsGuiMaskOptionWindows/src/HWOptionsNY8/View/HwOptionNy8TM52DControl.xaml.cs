/*
 * Shows the TM52D options as an embeddable UserControl. It binds a new view model as DataContext
 * and switches off three oscillator selectors, matching the TM52D window.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using System.Windows.Controls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
	/// <summary>
	/// Interaction logic for HwOptionNy8TM52DControl.xaml
	/// </summary>
	public partial class HwOptionNy8TM52DControl : UserControl
	{
		public HwOptionNy8TM52DControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode,
									  bool isQuanenoEngineerMode)
		{
			InitializeComponent();

			var viewModel = new HwOptionNy8TM52DViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
			this.DataContext = viewModel;

			// These named elements are fields that InitializeComponent fills in, so these lines
			// must stay after that call or they would find null.
			OscFrequencyView.HighOscHxt.IsEnabled = false;
			OscFrequencyView.HighOscXt.IsEnabled = false;
			OscFrequencyView.LowOscLxt.IsEnabled = false;

		}
	}
}
