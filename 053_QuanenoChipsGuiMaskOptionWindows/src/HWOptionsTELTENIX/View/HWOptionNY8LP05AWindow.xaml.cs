/*
 * Shows NY8LP05A hardware options in a window. It creates a TelteNix view model from the mask ROM
 * and config, then passes it with the config and project name to the shared HwOptionWindow setup.
 */
using System.Windows;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsTELTENIX.ViewModel;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsTELTENIX.View
{
    public partial class HwOptionNy8LP05AWindow : HwOptionWindow
    {
        #region Public Methods and Operators

        public HwOptionNy8LP05AWindow(
            IMicronMaskRom maskRom,
            MaskOptionWindowConfig config,
            bool isEngineerMode,
            bool isQuanenoEngineerMode,
            string projectName)
        {
            this.InitializeComponent();
            // The view model is built here, so each window gets its own instance.
            this.Initialize(new HwOptionTelteNixViewModel(maskRom, config), config, projectName);
        }

        #endregion
    }
}
