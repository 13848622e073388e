/*
 * Loads the XAML layout and binds it to a view model made from the mask ROM, config and mode
 * flags. It then lets the Schmitt column of two nested input-level views size itself.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    /// HwOptionNy8A054DControl.xaml 的交互逻辑
    /// </summary>
    public partial class HwOptionNy8A054DControl
    {
        public HwOptionNy8A054DControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();
            DataContext = new ViewModel.HwOptionNy8A054DViewModel(maskRom, config, isEngineerMode,isQuanenoEngineerMode);
            // These named views exist only after InitializeComponent, so this order is required.
            // Auto makes each column as wide as its content.
            InputVoltageLevelView.SchmittColumnDef.Width = GridLength.Auto;
            PBInputVoltageLevelView.SchmittColumnDef.Width = GridLength.Auto;
        }
    }
}
