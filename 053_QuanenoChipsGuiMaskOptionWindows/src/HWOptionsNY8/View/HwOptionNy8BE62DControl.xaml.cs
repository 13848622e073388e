/*
 * Shows the BE62D option panel as an embeddable control: after the XAML loads, a view model built
 * from the mask ROM, config and both engineer flags becomes the binding source, and two named
 * elements get tighter margins.
 */
using System.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// Interaction logic for HwOptionNy8BE62DControl.xaml
    /// </summary>
    public partial class HwOptionNy8BE62DControl
    {
        public HwOptionNy8BE62DControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            this.InitializeComponent();
            this.DataContext = new HwOptionNy8BE62DViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            // Runs after InitializeComponent because the named elements it touches exist only once
            // the XAML is loaded.
            ChangeLayoutHeight();
        }

        private void ChangeLayoutHeight()
        {
            this.noiseFilter.Margin = new Thickness(5d, 5d, 0d, 1d);
            this.startupTime.Margin = new Thickness(0d, 5d, 0d, 1d);
        }
    }
}
