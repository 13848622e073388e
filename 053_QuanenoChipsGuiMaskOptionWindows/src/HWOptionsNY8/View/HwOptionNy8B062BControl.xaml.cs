/*
 * Works like the B062A panel but with its own view model. It binds the view model built from the
 * mask ROM, config and mode flags, then adjusts three margins and the Schmitt column width.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// HwOptionNy8B062BControl.xaml の相互作用ロジック
    /// </summary>
    public partial class HwOptionNy8B062BControl : System.Windows.Controls.UserControl
    {
        public HwOptionNy8B062BControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();

            var viewModel = new HwOptionNy8B062BViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            DataContext = viewModel;
            
            ChangeLayoutHeight();

            // With GridUnitType.Auto the value 1 is ignored, and the column takes the width of its
            // content.
            InputVoltageLevelView.SchmittColumnDef.Width = new GridLength(1, GridUnitType.Auto);
        }

        /// <summary>
        /// Gives all three elements 5 above and 1 below; only noiseFilter also gets a left indent
        /// of 5.
        /// </summary>
        private void ChangeLayoutHeight()

        {
            //noiseFilter,startup,irCurrent
            noiseFilter.Margin = new Thickness(5,5,0,1);
            startupTime.Margin = new Thickness(0, 5, 0, 1);
            irCurrent.Margin = new Thickness(0, 5, 0, 1);
        }
    }
}
