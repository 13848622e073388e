/*
 * Extends the A056A hardware-option view model with only the trigger-level panel. Load copies the
 * high and low input levels from the NY8 mask ROM after base.Load, and Save writes them back
 * before base.Save.
 */
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Core;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8BViewModel : HwOptionNy8A056AViewModel
    {
        private readonly InputVoltageLevelOptionViewModel _triggerLevelVm = new InputVoltageLevelOptionViewModel();

        public InputVoltageLevelOptionViewModel TriggerLevelVm => _triggerLevelVm;

        public HwOptionNy8BViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        { }


        protected override void Load(string filePath)
        {
            // The cast throws InvalidCastException if the mask ROM is not an NY8MaskRom.
            NY8MaskRom maskRomNew = (NY8MaskRom)_maskRom;
            base.Load(filePath);

            TriggerLevelVm.VIH = maskRomNew.InputVoltageHighLevel;
            TriggerLevelVm.VIL = maskRomNew.InputVoltageLowLevel;
            TriggerLevelVm.PortText = string.Empty;
            TriggerLevelVm.MarginVIH = new Thickness(5d);
            TriggerLevelVm.MarginVIL = new Thickness(5d);
        }

        /// <summary>
        /// Does not call base.LayoutChange. It enables and shows this variant's controls directly,
        /// including the trigger-level panel.
        /// </summary>
        protected override void LayoutChange()
        {
            this.IrCurrentVm.IsEnable = true;
            this.NoiseFilterVm.IsEnable = true;

            this.PaPullHighVm.ControlVisibility = Visibility.Visible;
            this.PbPullHighVm.ControlVisibility = Visibility.Visible;
            this.StartupTimeVm.LowTimeVisibility = Visibility.Visible;
            this.ExCkiSyncModeVm.ControlVisibility = Visibility.Visible;
            this.PowerOnClockVm.ControlVisibility = Visibility.Visible;
            this.ReadIoSourceVm.ControlVisibility = Visibility.Visible;
            this.Timer16BitModeVm.ControlVisibility = Visibility.Visible;
            this.Xtl32SpeedUpVm.ControlVisibility = Visibility.Visible;

            Timer0BorderVisibility = Visibility.Visible;

            TriggerLevelVm.ControlVisibility = Visibility.Visible;
        }

        protected override void Save(string filePath)
        {
            NY8MaskRom maskRomNew = (NY8MaskRom)_maskRom;
            // The levels are stored in the ROM object before base.Save runs.
            maskRomNew.InputVoltageHighLevel = TriggerLevelVm.VIH;
            maskRomNew.InputVoltageLowLevel = TriggerLevelVm.VIL;
            base.Save(filePath);
        }
    }
}
