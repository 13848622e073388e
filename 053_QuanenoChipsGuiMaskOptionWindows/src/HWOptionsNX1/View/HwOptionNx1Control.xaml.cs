/*
 * Builds the main NX1 hardware-option panel from a HwOptionNx1ViewModel and arranges it for the
 * chip in use. The constructor wires the view model's VDD callback and sets DataContext. It then
 * places the watchdog and LVR-in-halt options according to VR support and sizes the SPI0 VDD radio
 * columns from the mask ROM. Next it applies the highlight styles for the current VDD. Finally it
 * widens VddView for a fixed set of chip ids. VddChanged runs once from the constructor and again
 * through the view model callback, so the 2.5V/3.3V radio styles follow the selected VDD.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.ViewModel;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Core;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.View
{
    /// <summary>
    /// HwOptionNx1Control.xaml 的互動邏輯
    /// </summary>
    public partial class HwOptionNx1Control : UserControl
    {
        public HwOptionNx1Control(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            InitializeComponent();
            // VddChanged is assigned in the initializer, before the explicit call below, so later
            // VDD changes in the view model restyle the SPI0 VDD buttons.
            HwOptionNx1ViewModel viewModel = new HwOptionNx1ViewModel(maskRom, config, false, false)
            {
                VddChangedAction = VddChanged
            };
            DataContext = viewModel;

            // With VR support, the watchdog option goes to row 5, column 1, and LVR-in-halt to row
            // 7. Without it, both go to row 6, the watchdog in column 0, and each gets a fixed
            // height of 55.
            bool isSupportVr = viewModel.IsSupportVr();
            Grid.SetRow(WdtOption, isSupportVr ? 5 : 6);
            Grid.SetColumn(WdtOption, isSupportVr ? 1 : 0);
            WdtOption.Margin = isSupportVr ? new Thickness(0, 2, 5, 0) : new Thickness(5, 0, 0, 5);
            if (!isSupportVr)
            {
                WdtOption.Height = 55;
            }

            // Only the row and margin of LVR-in-halt change here. Its column stays as set in the
            // XAML.
            Grid.SetRow(LvrInHaltModeOption, isSupportVr ? 7 : 6);
            LvrInHaltModeOption.Margin = isSupportVr ? new Thickness(0, 0, 5, 0) : new Thickness(0, 0, 5, 5);
            if (!isSupportVr)
            {
                LvrInHaltModeOption.Height = 55;
            }

            // Column widths are set before VddChanged so the styled buttons sit in their final
            // layout. The explicit VddChanged call makes the initial button styles match the view
            // model's current Vdd.
            Spi0VddColumnAdjustment(viewModel.MaskRom);
            VddChanged(viewModel.VddVoltageVm.Vdd);

            // For these chip ids, VddView spans two grid columns instead of one.
            if (maskRom.Id == MaskRomId.NX1E64ADH || maskRom.Id == MaskRomId.NX1E128ADH ||
                maskRom.Id == MaskRomId.NX1A64A ||
                maskRom.Id == MaskRomId.NX1E96IC || maskRom.Id == MaskRomId.NX1A128PC || maskRom.Id == MaskRomId.NX1A128KGD ||
                maskRom.Id == MaskRomId.NX1A64C  )
            {
                Grid.SetColumnSpan(VddView, 2);
            }
        }

        /// <summary>
        /// A VDD of V25 gives the 2.5V button RadioBtnStyle and the 3.3V button
        /// DefaultRadioBtnStyle. Every other VDD value swaps the two, so 3.3V is highlighted.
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

        /// <summary>
        /// For NX1E64ADH or NX1E128ADH, the 1.8V and 3.3V columns become Auto and 2.5V becomes
        /// Star, since those ids count as 2.5V-capable. For a chip without 2.5V I/O support and not
        /// one of those ids, 1.8V and 3.3V are Star and 2.5V is Auto.
        /// </summary>
        private void Spi0VddColumnAdjustment(IMicronMaskRom maskRom)
        {
            bool isA128A_18V = maskRom.Id == MaskRomId.NX1E64ADH || maskRom.Id == MaskRomId.NX1E128ADH;
            bool isSupport25V = (maskRom.Supports(HardwareFunction.EnableDisableSpi0Spi0Vdd25VIoSupport) || isA128A_18V);
            Spi0VddView.ColumnV18.Width = isA128A_18V ? GridLength.Auto : new GridLength(1, GridUnitType.Star);
            Spi0VddView.ColumnV25.Width = isSupport25V ? new GridLength(1, GridUnitType.Star) : GridLength.Auto;
            Spi0VddView.ColumnV33.Width = isA128A_18V ? GridLength.Auto : new GridLength(1, GridUnitType.Star);
        }
    }
}
