/*
 * Shows NY8LP11A hardware options in a window using the shared HwOptionWindow setup and a TelteNix
 * view model. It then makes the VLCD source column fit its content.
 */
using System.Windows;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsTELTENIX.ViewModel;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsTELTENIX.View
{
    public partial class HwOptionNy8LP11AWindow : HwOptionWindow
    {
        #region Public Methods and Operators

        public HwOptionNy8LP11AWindow(
            IMicronMaskRom maskRom,
            MaskOptionWindowConfig config,
            bool isEngineerMode,
            bool isQuanenoEngineerMode,
            string projectName)
        {
            this.InitializeComponent();
            this.Initialize(new HwOptionTelteNixViewModel(maskRom, config), config, projectName);
            // Replaces the column width from the XAML with Auto. This only works after
            // InitializeComponent has created LCDVoltageView.
            this.LCDVoltageView.VLCDSourceColumnDef.Width = GridLength.Auto;
        }

        #endregion
    }
}
