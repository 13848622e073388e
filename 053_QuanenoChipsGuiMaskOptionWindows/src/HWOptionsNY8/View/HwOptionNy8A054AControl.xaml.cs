/*
 * Loads the XAML layout and binds it to a view model built from the constructor arguments. It then
 * sets the Schmitt column of two nested input-level views to automatic width.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View
{
    /// <summary>
    ///     HwOptionNy8A054AControl.xaml 的交互逻辑
    /// </summary>
    public partial class HwOptionNy8A054AControl
    {
        public HwOptionNy8A054AControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();
            DataContext = new ViewModel.HwOptionNy8A054AViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);

            // This must come after InitializeComponent, because named child views exist only once
            // the XAML is loaded. Auto sizes the column to fit its content.
            InputVoltageLevelView.SchmittColumnDef.Width = GridLength.Auto;
            PBInputVoltageLevelView.SchmittColumnDef.Width = GridLength.Auto;
        }

    }
}
