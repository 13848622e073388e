/*
 * Hosts the TE64A options as a UserControl that can sit inside another view, not as a window of
 * its own.
 */
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
	/// <summary>
	/// Interaction logic for HwOptionNy8TE64AControl.xaml
	/// </summary>
	public partial class HwOptionNy8TE64AControl : UserControl
	{
		public HwOptionNy8TE64AControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode,
									  bool isQuanenoEngineerMode)
		{
			InitializeComponent();
			// Setting DataContext here makes every XAML binding in this control resolve against
			// the new view model.
			this.DataContext =
				new HwOptionNy8TE64AViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
		}
	}
}
