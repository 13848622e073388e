/*
 * Shows the BM72A option panel as an embeddable control: the XAML loads, a view model built from
 * the mask ROM, config and engineer flags becomes the DataContext, and three named elements get
 * adjusted margins.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// Interaction logic for HwOptionNy8BM72AControl.xaml
    /// </summary>
    public partial class HwOptionNy8BM72AControl
    {

        public HwOptionNy8BM72AControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            this.InitializeComponent();
            var viewModel = new HwOptionNy8BM72AViewModel(
                maskRom,
                config,
                isEngineerMode,
                isQuanenoEngineerMode);
            this.DataContext = viewModel;
            ChangeLayoutHeight();
        }

        private void ChangeLayoutHeight()
        {
            this.noiseFilter.Margin = new Thickness(5d, 5d, 0d, 1d);
            this.startupTime.Margin = new Thickness(0d, 5d, 0d, 1d);
            // Unlike the BE62D layouts, the IR current element is adjusted as well, with 5 above
            // and 1 below like the startup time.
            this.irCurrent.Margin = new Thickness(0d, 5d, 0d, 1d);
        }
    }
}
