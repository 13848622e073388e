/*
 * Code-behind for a WPF user control that sets an HwOptionNy8A053BDViewModel, built from the mask
 * ROM, config and mode flags, as its DataContext. It then adjusts the margins of three sub-views
 * and lets two grid columns size to their content.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Core;
using Quaneno.Chips.Gui.Microns;
namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// HwOptionNy8A053BDControl.xaml 的互動邏輯
    /// </summary>
    public partial  class HwOptionNy8A053BDControl : UserControl
    {
        public HwOptionNy8A053BDControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();
            HwOptionNy8A053BDViewModel viewModel = new HwOptionNy8A053BDViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            DataContext = viewModel;
            // Must come after InitializeComponent, because it sets margins on named children.
            ChangeLayoutHeight();
            ChangableColumnDef.Width = GridLength.Auto;
            InputVoltageLevelView.SchmittColumnDef.Width = GridLength.Auto;
        }

        private void ChangeLayoutHeight()
        {
            // Each of the three sub-views gets 5 above and 1 below; only the noise filter also
            // gets a left margin of 5.
            noiseFilter.Margin = new Thickness(5,5,0,1);
            startupTime.Margin = new Thickness(0,5,0,1);
            irCurrent.Margin = new Thickness(0,5,0,1);
        }
    }
}
