/*
 * Wraps HwOptionNy8TE64AViewModel in a HwOptionWindow after loading the XAML. Unlike the matching
 * control, it does not set DataContext directly. Instead it passes the view model to the base
 * Initialize, together with the config and the project name.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
	/// <summary>
	/// Interaction logic for HwOptionNy8TE64AWindow.xaml
	/// </summary>
	public partial class HwOptionNy8TE64AWindow : HwOptionWindow
	{
		public HwOptionNy8TE64AWindow(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false,
									 bool isQuanenoEngineerMode = false, string projectName = "")
		{
			InitializeComponent();
			Initialize(new HwOptionNy8TE64AViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode), config, projectName);

		}
	}
}
