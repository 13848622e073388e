/*
 * Builds the TM52D hardware-option window. It loads the XAML, passes the view model, config and
 * project name to the base Initialize, and then disables the HighOscHxt, HighOscXt and LowOscLxt
 * selectors.
 */
using System.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
	/// <summary>
	/// Interaction logic for HwOptionNy8TM52DWindow.xaml
	/// </summary>
	public partial class HwOptionNy8TM52DWindow : HwOptionWindow
	{
		public HwOptionNy8TM52DWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false,
			bool isQuanenoEngineerMode = false, string projectName = "")
		{
			// OscFrequencyView is only assigned by InitializeComponent, so this call must come
			// before the disabling below.
			InitializeComponent();
			Initialize(new HwOptionNy8TM52DViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode), config, projectName);

			//Disabling unwanted Oscillators here
			OscFrequencyView.HighOscHxt.IsEnabled = false;
			OscFrequencyView.HighOscXt.IsEnabled = false;
			OscFrequencyView.LowOscLxt.IsEnabled = false;

		}
	}
}
