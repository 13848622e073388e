/*
 * Extends the A056A hardware-option view model with a trigger-level panel and a PC pull-high
 * resistor setting. Load runs base.Load and then sets the LVR grid, copies the trigger levels and
 * the PcSmall pull-high strength from the NY8 mask ROM, and sets the engineer-control visibility.
 * Save writes those values back before base.Save.
 */
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Core;
using System.Collections.Generic;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8B072AViewModel : HwOptionNy8A056AViewModel
    {
        private const string PcPullHighStrengthText = "PC Pull-High Resistor";

        private readonly InputVoltageLevelOptionViewModel _triggerLevelVm = new InputVoltageLevelOptionViewModel();
        private readonly PullHighResistorViewModel _pcPullHighVm = new PullHighResistorViewModel();
        private Visibility _engineerControlVisibility;

        public InputVoltageLevelOptionViewModel TriggerLevelVm => _triggerLevelVm;
        public PullHighResistorViewModel PcPullHighVm => _pcPullHighVm;

        public Visibility EngineerControlVisibility
        {
            get => _engineerControlVisibility;
            set
            {
                if (_engineerControlVisibility == value) return;
                _engineerControlVisibility = value;
                RaisePropertyChanged(nameof(EngineerControlVisibility));
            }
        }

        public HwOptionNy8B072AViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        { }


        protected override void Load(string filePath)
        {
            NY8MaskRom maskRomNew = (NY8MaskRom)_maskRom;
            base.Load(filePath);
            // Lays out the LVR grid as 5 columns by 2 rows, with the always-on cell at column 0,
            // row 1.
            this.LvrVm.LvrColumnNum = 5;
            this.LvrVm.LvrRowNum = 2;
            this.LvrVm.AlwaysOnColumn = 0;
            this.LvrVm.AlwaysOnRow = 1;
            LvrVm.HaltModeOptionVisibility = Visibility.Visible;

            TriggerLevelVm.VIH = maskRomNew.InputVoltageHighLevel;
            TriggerLevelVm.VIL = maskRomNew.InputVoltageLowLevel;
            TriggerLevelVm.PortText = string.Empty;
            TriggerLevelVm.MarginVIH = new Thickness(5d);
            TriggerLevelVm.MarginVIL = new Thickness(5d);

            // If the ROM has no PcSmall entry, the view model keeps its own default strength.
            if (maskRomNew.PinsPhr.TryGetValue(MicronPort.PcSmall, out PullHighR resistor))
            {
                PcPullHighVm.PullHighStrength = resistor;
            }

            PcPullHighVm.GroupHeaderText = PcPullHighStrengthText;

            // The engineer-only controls are shown only in Quaneno engineer mode.
            EngineerControlVisibility = IsQuanenoEngineerMode ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Does not call base.LayoutChange. It enables and shows this variant's controls directly.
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

            maskRomNew.InputVoltageHighLevel = TriggerLevelVm.VIH;
            maskRomNew.InputVoltageLowLevel = TriggerLevelVm.VIL;
            // Removing the entry first means Add never meets an existing PcSmall key, so the entry
            // is replaced rather than duplicated.
            maskRomNew.PinsPhr.Remove(MicronPort.PcSmall);
            maskRomNew.PinsPhr.Add(MicronPort.PcSmall, PcPullHighVm.PullHighStrength);
            // The ROM holds the edited values before base.Save runs.
            base.Save(filePath);
        }
    }
}
