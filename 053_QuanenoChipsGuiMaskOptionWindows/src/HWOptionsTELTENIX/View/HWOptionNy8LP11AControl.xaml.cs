/*
 * Embeddable NY8LP11A hardware-option control. It binds its own TelteNix view model as DataContext
 * directly rather than through a host window, and sizes the VLCD source column to its content.
 */
using System.Windows;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsTELTENIX.ViewModel;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsTELTENIX.View
{
    public partial class HwOptionNy8LP11AControl
    {
        #region Public Methods and Operators

        public HwOptionNy8LP11AControl(
            IMicronMaskRom maskRom,
            MaskOptionWindowConfig config,
            bool isEngineerMode,
            bool isQuanenoEngineerMode)
        {
            this.InitializeComponent();
            var maskOptionWindowViewModel = new HwOptionTelteNixViewModel(maskRom, config);
            this.DataContext = maskOptionWindowViewModel;
            // This step needs InitializeComponent first, since LCDVoltageView does not exist
            // before it.
            this.LCDVoltageView.VLCDSourceColumnDef.Width = GridLength.Auto;
        }

        #endregion
    }
}
