/*
 * View model for one chip family's hardware option window, built on the shared NY8 base. It adds
 * the external clock sync mode, power-on clock, read output source, input trigger level and PB.3
 * input type options. Load copies mask ROM values into the sub-view-models, sets visibility and
 * defaults by chip ID, then calls LayoutChange. Save writes those values back before calling the
 * base save. Per-pin hooks load and store the sink type and the PB.3 register control flag, and
 * Load wires Timer 0 source changes to SetExCkiSyncModeStatus.
 */
using Quaneno.Chips.Gui.Microns;
using System.Linq;
using System.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public class HwOptionNy8A050DViewModel : HwOptionNy8ViewModelBase
    {
        #region 變數宣告

        #region  私有

        /// <summary>
        /// Display texts for this window; the two VIH texts are applied only when the chip ID is
        /// NY8B052LA.
        /// </summary>
        private const string ExCkiHeader = "EX__CKI to Inst. Clock";
        private const string PB3InputTypeHeader = "PB.3 Input Type";
        private const string PB3InputTypeOption1 = "Register Control";
        private const string PB3InputTypeOption2 = "High-Level Hold + 1M";
        private const string VihVoltageCMOSText = "0.8VDD";
        private const string VihVoltageTTLText = "0.6VDD";

        /// <summary>
        /// Backing fields for the two Timer 0 visibility properties; each setter raises
        /// PropertyChanged only when the value actually changes.
        /// </summary>
        private Visibility _timer0BorderVisibility;
        private Visibility _timer0SourceVisibility;
        /// <summary>
        /// Each sub-view-model is created once per instance and exposed read-only, so bindings keep
        /// the same object for the life of this view model.
        /// </summary>
        private readonly ExCkiSyncModeViewModel _exCkiSyncModeVm = new ExCkiSyncModeViewModel();
        private readonly PowerOnClockViewModel _startupClockVm = new PowerOnClockViewModel();
        private readonly ReadIoSourceViewModel _readOutputDataVm = new ReadIoSourceViewModel();
        private readonly InputVoltageLevelOptionViewModel _triggerLevelVm = new InputVoltageLevelOptionViewModel();
        #endregion

        #region 實體

        /// <summary>
        /// Option is filled per pin in CustomLoadIoModel and read back in SaveIoModelGroup.
        /// </summary>
        public CustomTwoOptionViewModel PB3InputTypeVm { get; } = new CustomTwoOptionViewModel();

        public ExCkiSyncModeViewModel ExCkiSyncModeVm => _exCkiSyncModeVm;

        public PowerOnClockViewModel StartupClockVm => _startupClockVm;

        public ReadIoSourceViewModel ReadOutputDataVm => _readOutputDataVm;

        public InputVoltageLevelOptionViewModel TriggerLevelVm => _triggerLevelVm;

        public Visibility Timer0BorderVisibility
        {
            get => _timer0BorderVisibility;
            set
            {
                if (_timer0BorderVisibility == value) return;
                _timer0BorderVisibility = value;
                RaisePropertyChanged();
            }
        }

        public Visibility Timer0SourceVisibility
        {
            get => _timer0SourceVisibility;
            set
            {
                if (_timer0SourceVisibility == value) return;
                _timer0SourceVisibility = value;
                RaisePropertyChanged();
            }
        }

        #endregion
        #endregion

        public HwOptionNy8A050DViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {

        }

        #region Load


        protected override void Load(string filePath)
        {
            // The cast requires the mask ROM to be an NY8MaskRom; any other type throws
            // InvalidCastException here.
            var maskRom = (NY8MaskRom)_maskRom;
            base.Load(filePath);
            // Evaluate the sync mode once for the current Timer 0 source, then hook it so later
            // source changes run it again.
            SetExCkiSyncModeStatus();
            Timer0SourceVm.Timer0SourceChangedAction = SetExCkiSyncModeStatus;

            // Only the 2.8 V LVR entry is shown; a stored Lvr28V is displayed as Lvr276V.
            LvrVm.Lvr27Visibility = Visibility.Collapsed;
            LvrVm.Lvr28Visibility = Visibility.Visible;
            if (maskRom.LvrVoltage == LvrVoltage.Lvr28V)
            {
                LvrVm.LvrVoltage = LvrVoltage.Lvr276V;
            }
            ExCkiSyncModeVm.ExCkiSyncMode = maskRom.ExCkiSyncMode;
            ExCkiSyncModeVm.ExCkiHeader = ExCkiHeader;

            StartupClockVm.PowerOnClock = maskRom.PowerOnClock;
            StartupClockVm.HighFreqText = GetHighFrequencyString(maskRom.HighOsc);
            StartupClockVm.LowFreqText = GetLowFrequencyString(maskRom.LowOsc);

            ReadOutputDataVm.ReadIoSource = maskRom.ReadIoSource;

            TriggerLevelVm.Schmit = maskRom.Schmit;
            TriggerLevelVm.VIH = maskRom.InputVoltageHighLevel;
            TriggerLevelVm.VIL = maskRom.InputVoltageLowLevel;
            TriggerLevelVm.MarginSchmit = new Thickness(5);
            TriggerLevelVm.MarginVIH = new Thickness(0, 5, 5, 5);
            TriggerLevelVm.MarginVIL = new Thickness(0, 5, 5, 5);
            // Only NY8B052LA replaces the default VIH voltage texts.
            if (new[] { MaskRomId.NY8B052LA }.Any(item => item == maskRom.Id))
            {
                TriggerLevelVm.VihVoltageCMOSText = VihVoltageCMOSText;
                TriggerLevelVm.VihVoltageTTLText = VihVoltageTTLText;
            }

            WatchDogVm.WdtEventVisibility = Visibility.Collapsed;
            // For NY8B052E and NY8B052LA, SinkDriveCurrentType.One maps to Small and any other
            // value to Large, and that one value is given to every IO row.
            if (new[] { MaskRomId.NY8B052E, MaskRomId.NY8B052LA }.Any(item => item == maskRom.Id))
            {
                var current = maskRom.SinkDriveCurrent == SinkDriveCurrentType.One ? SinkType.Small : SinkType.Large;
                foreach (var ic in IoModelGroup)
                {
                    ic.SinkType = current;
                }

                // NY8B052E also turns off LVR register control support.
                if (maskRom.Id == MaskRomId.NY8B052E)
                {
                    LvrVm.SupportRegisterControl = false;
                }
            }
            //PB3 Input Type載入
            PB3InputTypeVm.ControlVisibility = new[] { MaskRomId.NY8B052LA }.Any(body => body == maskRom.Id)
                ? Visibility.Visible
                : Visibility.Collapsed;
            // Texts and the default option are set for every chip, though the PB.3 control is
            // visible only for NY8B052LA.
            PB3InputTypeVm.HeaderText = PB3InputTypeHeader;
            PB3InputTypeVm.OptionOneText = PB3InputTypeOption1;
            PB3InputTypeVm.OptionTwoText = PB3InputTypeOption2;
            PB3InputTypeVm.DefaultOption = OptionSelect.OptionOne;

            LayoutChange();
        }

        /// <summary>
        /// Turns on the controls this window adds, regardless of chip ID.
        /// </summary>
        protected override void LayoutChange()
        {
            StartupTimeVm.LowTimeVisibility = Visibility.Visible;
            StartupTimeVm.LowestTimeVisibility = Visibility.Collapsed;
            ExCkiSyncModeVm.ControlVisibility = Visibility.Visible;
            StartupClockVm.ControlVisibility = Visibility.Visible;
            ReadOutputDataVm.ControlVisibility = Visibility.Visible;
            TriggerLevelVm.ControlVisibility = Visibility.Visible;
            TriggerLevelVm.SchmitVisibility = Visibility.Visible;
            Timer0BorderVisibility = Visibility.Visible;
        }
        #endregion

        #region  Save

        protected override void Save(string filePath)
        {
            // Values are copied to the mask ROM before base.Save is called.
            _maskRom.ExCkiSyncMode = ExCkiSyncModeVm.ExCkiSyncMode;
            _maskRom.Schmit = TriggerLevelVm.Schmit;
            _maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
            _maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;
            _maskRom.PowerOnClock = StartupClockVm.PowerOnClock;
            _maskRom.ReadIoSource = ReadOutputDataVm.ReadIoSource;
            if (new[] { MaskRomId.NY8B052E, MaskRomId.NY8B052LA }.Any(item => item == _maskRom.Id))
            {
                // The first IO row stands for all rows, since CustomCellChanged keeps them equal;
                // Small saves as One and Large as Four. IoModelGroup must hold at least one row
                // here.
                _maskRom.SinkDriveCurrent = IoModelGroup[0].SinkType == SinkType.Small
                    ? SinkDriveCurrentType.One
                    : SinkDriveCurrentType.Four;
                // Checks the tool ID rather than the mask ROM ID; for NY8B052E it stores NY8B051
                // as the compatible IC body.
                if (_toolId == ToolId.NY8B052E)
                {
                    _maskRom.CompatibleIcBody = MaskRomId.NY8B051;
                }
            }
            base.Save(filePath);
        }

        #endregion

        #region  自訂函式
        protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin,
            System.Collections.Generic.List<MicronPinFunction> functionList)
        {
            // For NY8B052E and NY8B052LA, a pin that supports GpioNormalSink shows the sink
            // column; any other pin shows the sink drive column instead.
            if (new[] { MaskRomId.NY8B052E, MaskRomId.NY8B052LA }.Any(item => item == _maskRom.Id))
            {
                model.SinkVisibility = Visibility.Collapsed;
                model.SinkDriveVisibility = Visibility.Visible;
                if (pin.Supports(MicronPinFunction.GpioNormalSink))
                {
                    model.SinkVisibility = Visibility.Visible;
                    model.SinkDriveVisibility = Visibility.Collapsed;
                }
            }

            // Register control Off loads as OptionTwo; On, or any other value, loads as OptionOne.
            if (model.PinName.Equals("PB.3"))
            {
                PB3InputTypeVm.Option = pin.InputTypeRegisterControl == OptionSwitch.Off
                    ? OptionSelect.OptionTwo
                    : OptionSelect.OptionOne;
            }
        }

        protected override void SaveIoModelGroup()
        {
            base.SaveIoModelGroup();

            // The pin on port ZeroB with feet 3 is PB.3; OptionTwo stores Off and anything else
            // stores On, the inverse of the mapping used when loading.
            foreach (var pin in _maskRom.Pins)
            {
                if (pin is NY8MicronPin portb3 && portb3.Port == MicronPort.ZeroB && portb3.Feet == 3)
                {
                    portb3.InputTypeRegisterControl = PB3InputTypeVm.Option == OptionSelect.OptionTwo
                        ? OptionSwitch.Off
                        : OptionSwitch.On;
                }
            }
        }

        protected override void GetInternalTimerSourceText()
        {
            // Refreshes the power-on clock's low frequency text from the current oscillator
            // setting before the base work runs.
            StartupClockVm.LowFreqText = GetLowFrequencyString(OscFrequencyVm.LowOsc);
            base.GetInternalTimerSourceText();
        }

        protected override void ChangeLvrVoltageStatus()
        {
            // Refreshes the high frequency text; after the base call, a Lvr28V value is again
            // shown as Lvr276V, as in Load.
            StartupClockVm.HighFreqText = GetHighFrequencyString(OscFrequencyVm.HighOsc);
            base.ChangeLvrVoltageStatus();

            if (LvrVm.LvrVoltage == LvrVoltage.Lvr28V)
            {
                LvrVm.LvrVoltage = LvrVoltage.Lvr276V;
            }
        }

        private void SetExCkiSyncModeStatus()
        {
            // Sync mode can be edited only when Timer 0 counts the external CKI; for any other
            // source it is forced to On.
            ExCkiSyncModeVm.IsEnable = Timer0SourceVm.Timer0Source == TimerSource.ExternalCki;
            if (!ExCkiSyncModeVm.IsEnable)
            {
                ExCkiSyncModeVm.ExCkiSyncMode = OptionSwitch.On;
            }
        }

        protected override void CustomCellChanged(IoModel item, object header)
        {
            // Only headers starting with "Small" are handled. A row with neither sink column
            // visible is ignored; otherwise the clicked row's type flips, for example Small to
            // Large, and every row is set to that same type.
            if (header.ToString().StartsWith("Small"))
            {
                if (item.SinkVisibility != Visibility.Visible && item.SinkDriveVisibility != Visibility.Visible) return;
                item.SinkType = item.SinkType == SinkType.Small ? SinkType.Large : SinkType.Small;
                foreach (var ioModel in IoModelGroup)
                {
                    ioModel.SinkType = item.SinkType;
                }
            }
        }
        #endregion
    }
}
