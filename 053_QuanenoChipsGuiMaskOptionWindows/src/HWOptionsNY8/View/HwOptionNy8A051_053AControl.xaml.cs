/*
 * Code-behind for a WPF user control that sets a plain HwOptionNy8ViewModelBase as its
 * DataContext, built from the mask ROM, config and mode flags. It then tightens the margins of
 * three sub-views and lets two startup-time columns size to their content.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Core;
using Quaneno.Chips.Gui.Microns;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// HwOptionNy8A051_053AControl.xaml 的互動邏輯
    /// </summary>
    public partial class HwOptionNy8A051_053AControl : UserControl
    {
        public HwOptionNy8A051_053AControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();
            // Uses the base view model directly, not a chip-specific subclass.
            HwOptionNy8ViewModelBase viewModel = new HwOptionNy8ViewModelBase(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            DataContext = viewModel;
            // Must come after InitializeComponent, because it changes named child elements.
            ChangeLayoutHeight();
        }

        private void ChangeLayoutHeight()
        {
            // Only the noise filter keeps a left margin of 5; the other two get zero on every
            // side.
            noiseFilter.Margin = new Thickness(5,0,0,0);
            startupTime.Margin = new Thickness(0);
            irCurrent.Margin = new Thickness(0);
            startupTime.LowColumn.Width = GridLength.Auto;
            startupTime.LowestColumn.Width = GridLength.Auto;
        }
    }
}
