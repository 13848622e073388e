/*
 * Sets up the NX1 hardware-option window through the base Initialize. It then positions the
 * watchdog and LVR-in-halt options by VR support and keeps the SPI0 VDD 2.5V/3.3V radio styles in
 * step with the selected VDD through the view model's VddChangedAction.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.ViewModel;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.View
{
    public partial class HwOptionNx1Window
    {
        public HwOptionNx1Window(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode, string projectName)
        {
            InitializeComponent();
            var hwOptionNx1ViewModel = new HwOptionNx1ViewModel(maskRom, config, false, false);
            // The callback is set before Initialize and before the explicit VddChanged call, so
            // VDD changes made later in the view model restyle the buttons.
            hwOptionNx1ViewModel.VddChangedAction = VddChanged;
            Initialize(hwOptionNx1ViewModel, config, projectName);

            // IsSupportVr is called once per property here. Rows 5 and 7 are used with VR;
            // otherwise both options share row 6, and no fixed heights are set.
            Grid.SetRow(WdtOption, hwOptionNx1ViewModel.IsSupportVr() ? 5 : 6);
            Grid.SetColumn(WdtOption, hwOptionNx1ViewModel.IsSupportVr() ? 1 : 0);
            WdtOption.Margin = hwOptionNx1ViewModel.IsSupportVr() ? new Thickness(0, 2, 5, 0) : new Thickness(5, 0, 0, 5);

            Grid.SetRow(LvrInHaltModeOption, hwOptionNx1ViewModel.IsSupportVr() ? 7 : 6);
            LvrInHaltModeOption.Margin = hwOptionNx1ViewModel.IsSupportVr() ? new Thickness(0, 0, 5, 0) : new Thickness(0, 0, 5, 5);

            // Only the 2.5V column is resized here: Star when the mask ROM supports 2.5V SPI0 I/O,
            // Auto otherwise.
            Spi0VddSupport25V(hwOptionNx1ViewModel.MaskRom.Supports(HardwareFunction.EnableDisableSpi0Spi0Vdd25VIoSupport));
            VddChanged(hwOptionNx1ViewModel.VddVoltageVm.Vdd);
        }

        /// <summary>
        /// V25 highlights the 2.5V button. Every other VDD value highlights the 3.3V button.
        /// </summary>
        private void VddChanged(VddVoltage vddVoltage)
        {
            if (vddVoltage == VddVoltage.V25)
            {
                Spi0VddView.RadioBtn25V.Style = (Style)TryFindResource("RadioBtnStyle");
                Spi0VddView.RadioBtn33V.Style = (Style)TryFindResource("DefaultRadioBtnStyle");
            }
            else
            {
                Spi0VddView.RadioBtn25V.Style = (Style)TryFindResource("DefaultRadioBtnStyle");
                Spi0VddView.RadioBtn33V.Style = (Style)TryFindResource("RadioBtnStyle");
            }
        }

        private void Spi0VddSupport25V(bool isSupport)
        {
            Spi0VddView.ColumnV25.Width = isSupport ? new GridLength(1, GridUnitType.Star) : GridLength.Auto;
        }
    }
}
