/*
 * Sets up the hardware-option window for HwOptionNy8AE51DViewModel. It loads the XAML, then passes
 * a new view model, the config and the project name to the base Initialize. Finally it greys out
 * three oscillator choices and lets one grid column size itself.
 */
using System.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
	/// <summary>
	/// Interaction logic for HwOptionNy8AE51DWindow.xaml
	/// </summary>
	public partial class HwOptionNy8AE51DWindow : HwOptionWindow
	{
		public HwOptionNy8AE51DWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false,
			bool isQuanenoEngineerMode = false, string projectName = "")
		{
			this.InitializeComponent();
			this.Initialize(new HwOptionNy8AE51DViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode), config, projectName);

			//Disabling unwanted Oscillators here
			this.OscFrequencyView.HighOscHxt.IsEnabled = false;
			this.OscFrequencyView.HighOscXt.IsEnabled = false;
			this.OscFrequencyView.LowOscLxt.IsEnabled = false;


			// Auto makes the column take the width of its content instead of a fixed or star-based
			// size.
			this.ChangableColumnDef.Width = GridLength.Auto;
		}
	}
}
