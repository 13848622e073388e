/*
 * Loads the XAML layout and binds it to a view model built from the constructor arguments. It then
 * auto-sizes the Schmitt column of one nested input-level view.
 */
using System.Windows;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    ///     HwOptionNy8A054EControl.xaml 的交互逻辑
    /// </summary>
    public partial class HwOptionNy8A054EControl
    {
        public HwOptionNy8A054EControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();
            DataContext = new ViewModel.HwOptionNy8A054EViewModel(maskRom,config,isEngineerMode, isQuanenoEngineerMode);
            // Only the PB input-level view is adjusted here. This runs after InitializeComponent,
            // which creates the named element.
            PBInputVoltageLevelView.SchmittColumnDef.Width = GridLength.Auto;
        }
    }
}
