/*
 * Binds a view model built from the mask ROM, config and two mode flags as this panel's
 * DataContext. It then auto-sizes the Schmitt column, and unlike the A and B panels it changes no
 * margins.
 */
using System.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// HwOptionNy8B062DControl.xaml の相互作用ロジック
    /// </summary>
    public partial class HwOptionNy8B062DControl
    {
        public HwOptionNy8B062DControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            // Has to precede the width change, since it creates InputVoltageLevelView.
            InitializeComponent();

            var viewModel = new HwOptionNy8B062DViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            DataContext = viewModel;
            
            InputVoltageLevelView.SchmittColumnDef.Width = new GridLength(1, GridUnitType.Auto);
        }
    }
}
