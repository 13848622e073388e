/*
 * Sets up an NX1 hardware-option panel by binding a new HwOptionNx1ViewModel as its DataContext,
 * and widens the input voltage item to span all four columns when the mask ROM lacks input clock
 * selection.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.View
{
    /// <summary>
    /// HwOptionNx1FControl.xaml 的互動邏輯
    /// </summary>
    public partial class HwOptionNx1FControl : UserControl
    {
        public HwOptionNx1FControl(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();
            HwOptionNx1ViewModel viewModel = new HwOptionNx1ViewModel(maskRom, config, false, false);
            DataContext = viewModel;

            // Without clock selection, the input voltage item moves to column 0 with a span of 4
            // so it fills the whole row, and its left and right margins become 5.
            if (!maskRom.Supports(HardwareFunction.InputClockSelect))
            {
                Grid.SetColumn(InputVoltageItem, 0);
                Grid.SetColumnSpan(InputVoltageItem, 4);
                InputVoltageItem.Margin = new Thickness(5, 0, 5, 5);
            }
        }
    }
}
