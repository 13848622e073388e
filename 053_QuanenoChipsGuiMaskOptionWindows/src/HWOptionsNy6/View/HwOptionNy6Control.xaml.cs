/*
 * Builds the NY6 hardware option panel as an embeddable control: it creates a view model from the
 * mask ROM, config and both engineer-mode flags and makes it the DataContext, then rearranges the
 * grid for one mask ROM.
 */
using System.Windows;
using System.Windows.Controls;

using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy6.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy6.View
{
    /// <summary>
    ///     NY6專用、不能獨立使用(不能直接給Quaneno.Gui套用)
    ///     低電壓前設定、VDD Offset設定的使用者控件
    /// </summary>
    public partial class HwOptionNy6Control
    {
        public HwOptionNy6Control(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();

            var viewModel = new HwOptionNy6ViewModel(maskRom, config, isEngineerMode, isQuanenoEngineerMode);
            DataContext = viewModel;

            // Only Fp5268Disp gets this layout: VddView, PHResistorView and PwmCurrentView go into
            // columns 0, 1 and 2, with PwmCurrentView in row 0; other IDs keep the XAML placement.
            if (maskRom.Id == MaskRomId.Fp5268Disp)
            {
                Grid.SetColumn(VddView, 0);
                Grid.SetColumn(PHResistorView, 1);
                Grid.SetRow(PwmCurrentView, 0);
                Grid.SetColumn(PwmCurrentView, 2);
            }
        }
    }
}
