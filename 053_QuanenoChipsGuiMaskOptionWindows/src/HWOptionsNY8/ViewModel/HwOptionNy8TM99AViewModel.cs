/*
 * Extends the A056A hardware-option view model with a Port C pull-high resistor strength and
 * separate PA and PB input trigger level controls. Load lets the base class load the shared
 * options first, then reads the extra values from the mask ROM, sets the LVR grid layout and
 * finally calls LayoutChange. Save runs the other way round: it writes the Port C resistor and
 * both trigger levels into the ROM and only then calls the base save. The external CKI sync mode
 * option is enabled only while Timer0 uses the external CKI source.
 */
using System.Windows;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Core;
using InputVoltageLevelOptionViewModel = Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls.InputVoltageLevelOptionViewModel;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8TM99AViewModel : HwOptionNy8A056AViewModel
    {
        #region Constant Strings
        /// <summary>
        /// PC Pull-High Resistor strength group header text
        /// </summary>
        private const string PcPullHighStrengthText = "PC Pull-High Resistor";
        #endregion

        #region Common UserController ViewModel Property
        /// <summary>
        /// Pin C Pull-High Resistor strength
        /// </summary>
        private readonly PullHighResistorViewModel _pcPullHighVm = new PullHighResistorViewModel();
        public PullHighResistorViewModel PcPullHighVm
        {
            get { return _pcPullHighVm; }
        }
        
        /// <summary>
        /// Input Voltage Level user control view model
        /// </summary>
        private readonly InputVoltageLevelOptionViewModel _triggerLevelVm = new InputVoltageLevelOptionViewModel();
        public InputVoltageLevelOptionViewModel TriggerLevelVm
        {
            get { return _triggerLevelVm; }
        }

        private readonly InputVoltageLevelOptionViewModel _pbTriggerLevelVm = new InputVoltageLevelOptionViewModel();
        public InputVoltageLevelOptionViewModel PbTriggerLevelVm
        {
            get { return _pbTriggerLevelVm; }
        }
        #endregion

        public HwOptionNy8TM99AViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }
        #region Open and Save File virtual functions
        protected override void Load(string filePath)
        {
            // The Port C resistor and trigger levels below are read through this NY8MaskRom
            // reference.
            var ny8Mask = _maskRom as NY8MaskRom;

            base.Load(filePath);            
            // Called after base.Load so that Timer0SourceVm already holds the loaded source when
            // the sync-mode enable state is derived from it.
            SetExCkiSyncModeStatus();

            #region 1. Common UserController Usage
            #region Lvr
            // The LVR choices are shown in a 5-column by 2-row grid, with the always-on choice at
            // column 0, row 1.
            LvrVm.LvrColumnNum = 5;
            LvrVm.LvrRowNum = 2;
            LvrVm.AlwaysOnColumn = 0;
            LvrVm.AlwaysOnRow = 1;
            LvrVm.HaltModeOptionVisibility = Visibility.Visible;
            #endregion

            #region Pull-High Resistor
            PullHighR pR;
            // When the ROM has no Port C entry, the view model keeps its current strength.
            if (ny8Mask.PinsPhr.TryGetValue(MicronPort.PortC, out pR))
            {
                PcPullHighVm.PullHighStrength = pR;
            }

            PcPullHighVm.GroupHeaderText = PcPullHighStrengthText;
            #endregion

            #region InputTriggerLevel
            TriggerLevelVm.VIH = ny8Mask.InputVoltageHighLevel;
            TriggerLevelVm.VIL = ny8Mask.InputVoltageLowLevel;
            TriggerLevelVm.PortText = "PA ";
            // Both trigger level controls use a 10-unit left margin before VIH and 5-unit margins
            // elsewhere, and differ only in their port label and ROM fields.
            TriggerLevelVm.MarginVIH = new Thickness(10, 5, 5, 5);
            TriggerLevelVm.MarginVIL = new Thickness(5, 5, 5, 5);

            PbTriggerLevelVm.VIH = ny8Mask.InputVoltagePbHighLevel;
            PbTriggerLevelVm.VIL = ny8Mask.InputVoltagePbLowLevel;
            PbTriggerLevelVm.PortText = "PB ";
            PbTriggerLevelVm.MarginVIH = new Thickness(10, 5, 5, 5);
            PbTriggerLevelVm.MarginVIL = new Thickness(5, 5, 5, 5);
            #endregion
            #endregion

            // Called last so the layout reflects every value set above.
            LayoutChange();
        }

        protected override void Save(string filePath)
        {
            // Save rom data from view model
            #region 1. Common UserController Usage
            #region Pull High
            _maskRom.PinsPhr.Remove(MicronPort.PortC);
            // Because the existing Port C entry is removed just before this, the table ends up
            // holding exactly one Port C entry.
            _maskRom.PinsPhr.Add(MicronPort.PortC, PcPullHighVm.PullHighStrength);
            #endregion

            #region InputTriggerLevel
            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;
            _maskRom.InputVoltagePbHighLevel = PbTriggerLevelVm.VIH;
            _maskRom.InputVoltagePbLowLevel = PbTriggerLevelVm.VIL;
            #endregion
            #endregion

            // The base save runs after the writes above, so it sees the updated ROM values.
            base.Save(filePath);
        }
        #endregion

        #region 1.Common User Control Helper Events

        private void SetExCkiSyncModeStatus()
        {
            // When the Timer0 source is anything other than ExternalCki, the option is disabled
            // and its mode is reset to Disabled, so an earlier setting is not kept.
            ExCkiSyncModeVm.IsEnable = Timer0SourceVm.Timer0Source == TimerSource.ExternalCki ? true : false;

            if (!ExCkiSyncModeVm.IsEnable)
            {
                ExCkiSyncModeVm.ExCkiSyncMode = OptionSwitch.Disabled;
            }
        }
        #endregion
    }  
}
