/*
 * General TelteNix hardware-option window. It sets up through HwOptionWindow with a new view
 * model, config and project name. Like the NY8LP11A views, it sizes the VLCD source column to its
 * content.
 */
using System.Windows;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsTELTENIX.ViewModel;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsTELTENIX.View
{
    public partial class HwOptionTelteNixWindow : HwOptionWindow
    {
        #region Public Methods and Operators

        public HwOptionTelteNixWindow(
            IMicronMaskRom maskRom,
            MaskOptionWindowConfig config,
            bool isEngineerMode,
            bool isQuanenoEngineerMode,
            string projectName)
        {
            this.InitializeComponent();
            this.Initialize(new HwOptionTelteNixViewModel(maskRom, config), config, projectName);
            // Applied after Initialize, so this Auto width overrides the width declared in the
            // XAML.
            this.LCDVoltageView.VLCDSourceColumnDef.Width = GridLength.Auto;
        }
        #endregion
    }
}
