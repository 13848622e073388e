/*
 * Builds the NY8LP05A hardware-option control by loading its XAML, binding a new TelteNix view
 * model over the mask ROM and config, and adjusting the LCD voltage layout for two related chip
 * IDs.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsTELTENIX.ViewModel;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsTELTENIX.View
{
    public partial class HwOptionNy8LP05AControl
    {
        #region Public Methods and Operators

        public HwOptionNy8LP05AControl(
            IMicronMaskRom maskRom,
            MaskOptionWindowConfig config,
            bool isEngineerMode,
            bool isQuanenoEngineerMode)
        {
            // This must run first, because it creates LcdVoltageView, which is moved below.
            this.InitializeComponent();
            var maskOptionWindowViewModel = new HwOptionTelteNixViewModel(maskRom, config);
            this.DataContext = maskOptionWindowViewModel;
            // For NY8LP05B or NY8LP05C, the LCD voltage view moves to column 1 and spans three
            // columns. Any other ID keeps the placement set in the XAML.
            if (new[] { MaskRomId.NY8LP05B, MaskRomId.NY8LP05C }.Any(item => item == maskRom.Id))
            {
                Grid.SetColumn(this.LcdVoltageView, 1);
                Grid.SetColumnSpan(this.LcdVoltageView, 3);
            }
        }

        #endregion
    }
}
