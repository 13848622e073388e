/*
 * Backs the IxbeZo hardware-option dialog by copying a mask ROM's chip-wide options into small
 * option view models and building one IoModel row per pin for the pin grid. Load fills both,
 * either from the mask ROM given at construction or, when a configure file path is given, from
 * that file's data after checking the chip family. Grid clicks arrive through OnCellChanged, which
 * toggles one pin setting per click. When a pin takes IR or Reset, OnCellChanged clears that type
 * from the other rows. Save writes the rows back to pins by index and the option view models back
 * to the mask ROM, then optionally writes a configure file.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsIxbeZo.Model;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.Service;
using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.Core;
using IoModel = Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsIxbeZo.Model.IoModel;
using PwmCurrent = Quaneno.Core.PwmCurrent;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsIxbeZo.ViewModel
{
    /// <summary>
    /// Load, Save and OnCellChanged override hooks declared on AbstractHwOptionViewModel, which
    /// also supplies BackgroundBrushList, ExpandBtnVisibility and DataGridRowHeight used here.
    /// </summary>
    public class HwOptionIxbeZoViewModel : AbstractHwOptionViewModel
    {
        /// <summary>
        /// Set from the constructor argument with as, so it is null when that argument is not an
        /// IxbeZoMaskRom; Load without a path and all of Save read through it.
        /// </summary>
        private readonly IxbeZoMaskRom _maskRom;
        #region const string

        /// <summary>
        /// Labels for PwmCurrentVm and PwmQualityVm; the PWM current texts Normal, Large and Ultra
        /// sit on OptionOne, OptionTwo and OptionThree, matching GetPwmCurrentEnum.
        /// </summary>
        private const string PwmHeader = "PWM Current";
        private const string PwmLargeText = "Large";
        private const string PwmUltraText = "Ultra";
        private const string PwmNormalText = "Normal";
        private const string PwmAntiNoiseHeader = "PWM Sound Quality";
        private const string NormalQualityText = "Normal Quality";
        private const string HighQualityText = "High Quality (+ Caps)";
        private const string AudioOutputToBuzzerHeader = "Audio Output to Buzzer";
        private const string LvrHaltModeHeader = "LVR (Halt Mode)";

        #endregion

        #region private property

        private Visibility _lvrHaltModeMsgVisibility;
        private PackageTestModeOption _packageTestModeOption;

        private readonly ObservableCollection<IoModel> _ioModelGroup;

        #endregion

        #region public property

        /// <summary>
        /// Drives the LVR halt-mode message; the setter raises PropertyChanged only when the value
        /// actually changes.
        /// </summary>
        public Visibility LvrHaltModeMsgVisibility
        {
            get { return _lvrHaltModeMsgVisibility; }
            set
            {
                if (_lvrHaltModeMsgVisibility == value) return;
                _lvrHaltModeMsgVisibility = value;
                RaisePropertyChanged("LvrHaltModeMsgVisibility");
            }
        }
        /// <summary>
        /// One collection instance for the view model's lifetime, cleared and refilled rather than
        /// replaced, so a grid bound to it sees row changes through collection notifications.
        /// </summary>
        public ObservableCollection<IoModel> IoModelGroup
        {
            get { return _ioModelGroup; }
        }

        /// <summary>
        /// Each option view model is created once and reconfigured on every Load.
        /// </summary>
        public IrFrequencySpOptionViewModel IrFrequencyVm { get; } = new IrFrequencySpOptionViewModel();
        public IrCarrierOptionViewModel IrCarrierVm { get; } = new IrCarrierOptionViewModel();
        public VddOptionViewModel VddVm { get; } = new VddOptionViewModel();
        public CustomThreeOptionViewModel PwmCurrentVm { get; } = new CustomThreeOptionViewModel();
        public EnableDisableViewModel LvdVm { get; } = new EnableDisableViewModel();
        public EnableDisableViewModel DacVm { get; } = new EnableDisableViewModel();
        public SystemClockOptionViewModel SysClockVm { get; } = new SystemClockOptionViewModel();
        public CustomTwoOptionViewModel PwmQualityVm { get; } = new CustomTwoOptionViewModel();
        public EnableDisableViewModel AudioOutputToBuzzerVm { get; } = new EnableDisableViewModel();
        public EnableDisableViewModel LvrHaltModeVm { get; } = new EnableDisableViewModel();

        #endregion

        public HwOptionIxbeZoViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config)
            : base(maskRom, config)
        {
            _maskRom = maskRom as IxbeZoMaskRom;
            _ioModelGroup = new ObservableCollection<IoModel>();
            _packageTestModeOption = config.PackageTestModeOption;

            Initialize(config);
            ExpandBtnVisibility = Visibility.Visible;
            // GridLength with a plain double is in pixels, so rows are 6.6 * 60 = 396
            // device-independent pixels high.
            DataGridRowHeight = new GridLength(6.6 * 60);
        }

        /// <summary>
        /// With an empty path, values come straight from _maskRom. With a path, the file must hold
        /// an IxbeZo configure file whose ChipFamily matches the body MaskRomManager returns for
        /// _maskRom.Id, and its data must load into that body; each failed check throws
        /// ArgumentException. _maskRom is never assigned here, so file values reach it only when
        /// Save copies them back from the rows and view models.
        /// </summary>
        protected override void Load(string filePath)
        {
            IxbeZoMaskRom maskRom = _maskRom;
            if (!string.IsNullOrEmpty(filePath))
            {
                IxbeZoConfigureFile configF = ConfigureFileManager.Read(filePath).ConfigureFile as IxbeZoConfigureFile;
                if (configF == null)
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));

                IMicronMaskRom body = (IMicronMaskRom) MaskRomManager.GetBody(_maskRom.Id);
                if (body.Family != configF.ChipFamily)
                    throw new ArgumentException(string.Format(MessageService.GetMessageString("E0001"),
                        MessageService.Replace("NY5D")));

                if (!ConfigBlockConverter.LoadFrom(configF.Data, ref body, 0, null))
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));

                maskRom = body as IxbeZoMaskRom;
                if (maskRom == null)
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));

                // Drops the previous rows before CreateIoModelGroup appends the file's pins.
                _ioModelGroup.Clear();
            }

            CreateIoModelGroup(maskRom);

            IrFrequencyVm.SelectedFrequency = maskRom.IrFrequency;
            IrCarrierVm.IrCarrier = maskRom.IrCarry;
            IrCarrierVm.DefaultIrCarrier = IrCarry.X1_4;
            VddVm.Vdd = maskRom.VddVoltage;
            PwmCurrentVm.HeaderText = PwmHeader;
            PwmCurrentVm.OptionOneText = PwmNormalText;
            PwmCurrentVm.OptionTwoText = PwmLargeText;
            PwmCurrentVm.OptionThreeText = PwmUltraText;
            PwmCurrentVm.Option = GetPwmCurrentOptionSelect(maskRom.PwmCurrent);
            PwmCurrentVm.DefaultOption = OptionSelect.OptionOne;
            PwmCurrentVm.ControlVisibility = Visibility.Visible;
            LvdVm.ControlVisibility = Visibility.Visible;
            LvdVm.DefaultOption = OptionSwitch.Enable;
            LvdVm.HeaderText = "LVD";
            // LVD shows the stored value, and Save writes LvdVm back, so LVD keeps its stored
            // setting unless changed in the dialog.
            LvdVm.IsEnable = true;
            LvdVm.Option = maskRom.LvdEnable;
            // DAC is loaded into a collapsed control, and Save does not read DacVm.
            DacVm.ControlVisibility = Visibility.Collapsed;
            DacVm.DefaultOption = OptionSwitch.Enable;
            DacVm.HeaderText = "DAC";
            DacVm.IsEnable = true;
            DacVm.Option = maskRom.DacEnable;
            SysClockVm.HighClockText = "2 MHz";
            SysClockVm.LowClockText = "1 MHz";
            SysClockVm.DefaultOption = SysClock.HighClock;
            // The clock enum's integer value is compared with 1000000: that value shows as
            // LowClock (1 MHz), any other value as HighClock.
            SysClockVm.SystemClock = (int) maskRom.SystemClock == 1000000 ? SysClock.LowClock : SysClock.HighClock;
            PwmQualityVm.HeaderText = PwmAntiNoiseHeader;
            PwmQualityVm.OptionOneText = NormalQualityText;
            PwmQualityVm.OptionTwoText = HighQualityText;
            PwmQualityVm.DefaultOption = OptionSelect.OptionOne;
            // Enable maps to OptionTwo (High Quality), anything else to OptionOne.
            PwmQualityVm.Option = maskRom.PwmHighQuality == OptionSwitch.Enable ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
            AudioOutputToBuzzerVm.HeaderText = AudioOutputToBuzzerHeader;
            AudioOutputToBuzzerVm.DefaultOption = OptionSwitch.Disable;
            AudioOutputToBuzzerVm.Option = maskRom.AudioOutputToBuzzer;
            LvrHaltModeVm.HeaderText = LvrHaltModeHeader;
            LvrHaltModeVm.DefaultOption = OptionSwitch.Disable;
            LvrHaltModeVm.Option = maskRom.LvrInHaltMode;
            // The callback updates the message on later changes; the explicit call below sets it
            // for the loaded value, e.g. LvrInHaltMode Enable makes the message Visible.
            LvrHaltModeVm.EnableStatusChanged = LvrHaltModeChanged;

            LvrHaltModeChanged();
        }

        /// <summary>
        /// Pin rows are written first, then each option; the configure file is created only after
        /// every field is set, so it holds this dialog's values.
        /// </summary>
        protected override void Save(string filePath)
        {
            SaveIoModelGroup();
            _maskRom.IrFrequency = IrFrequencyVm.SelectedFrequency;
            _maskRom.IrCarry = IrCarrierVm.IrCarrier;
            _maskRom.VddVoltage = VddVm.Vdd;
            _maskRom.PwmCurrent = GetPwmCurrentEnum(PwmCurrentVm.Option);
            _maskRom.LvdEnable = LvdVm.Option;
            // DacEnable follows whether the chip supports DAC, not DacVm.Option.
            _maskRom.DacEnable = _maskRom.Supports(HardwareFunction.DAC) ? OptionSwitch.Enable : OptionSwitch.Disable;
            // A SysClock whose integer value is 0 saves as MHz_1; any other value saves as MHz_2.
            _maskRom.SystemClock = (int) SysClockVm.SystemClock == 0 ? SystemClock.MHz_1 : SystemClock.MHz_2;
            _maskRom.PwmHighQuality = PwmQualityVm.Option == OptionSelect.OptionTwo
                ? OptionSwitch.Enable
                : OptionSwitch.Disable;
            _maskRom.AudioOutputToBuzzer = AudioOutputToBuzzerVm.Option;
            _maskRom.LvrInHaltMode = LvrHaltModeVm.Option;

            if (!string.IsNullOrEmpty(filePath))
                MaskOptionWindowManager.CreateConfigureFile(filePath, _maskRom);
        }

        #region private method

        /// <summary>
        /// Builds one row per IxbeZo pin in Pins order; rows alternate between the first two
        /// brushes, e.g. rows 0,1,2 use brushes 0,1,0.
        /// </summary>
        private void CreateIoModelGroup(IxbeZoMaskRom maskRom)
        {
            // Counts only pins that became rows, so striping follows row order, not Pins order.
            int count = 0;

            foreach (var item in maskRom.Pins)
            {
                // Pins that are not IxbeZoMicronPin get no row.
                IxbeZoMicronPin pin = item as IxbeZoMicronPin;
                if (pin != null)
                {
                    // Every row starts as IoType.Normal with the pull-high, register pull-high and
                    // sink cells editable. IR, Reset and PWM cells are hidden unless the pin
                    // supports that function, and the slow-pad cell shows only for port A pin 1.
                    IoModel model = new IoModel
                    {
                        PinName = string.Format("{0}.{1}", pin.Port.GetPortString(), pin.Feet),
                        IoType = IoType.Normal,
                        IsPullHighEnable = true,
                        IsRegPhEnable = true,
                        IsSinkTypeEnable = true,
                        IsSlowPad = (pin.SlowPad == OptionSwitch.Enable),
                        PullHighChangedAction = PullHighChangedHandler,
                        RegPullHighEnable = (pin.RegisterPH == OptionSwitch.Enable),
                        PullHighEnable = (pin.PullHigh == OptionSwitch.Enable),
                        PullHighResistor = pin.PullHighR,
                        IrVisibility =
                            pin.Supports(MicronPinFunction.Ir) ? Visibility.Visible : Visibility.Hidden,
                        ResetVisibility =
                            pin.Supports(MicronPinFunction.Reset) ? Visibility.Visible : Visibility.Hidden,
                        PwmVisibility =
                            pin.Supports(MicronPinFunction.Pwm) ? Visibility.Visible : Visibility.Hidden,
                        SlowPadVisibility =
                            pin.Port == MicronPort.A && pin.Feet == 1 ? Visibility.Visible : Visibility.Hidden,
                        BackgroundBrush = BackgroundBrushList[count%2],
                        IrChangedAction = IrChangedHandler
                    };
                    // Pin types other than Ir, Reset and Pwm, such as Gpio, keep IoType.Normal.
                    switch (pin.Type)
                    {
                        case MicronPinType.Ir:
                            model.IoType = IoType.Ir;
                            break;

                        case MicronPinType.Reset:
                            model.IoType = IoType.Reset;
                            model.PullHighEnable = (pin.PullHigh == OptionSwitch.Enable);
                            break;

                        case MicronPinType.Pwm:
                            model.IoType = IoType.Pwm;
                            break;
                    }

                    // LargeSink wins when both sink flags are Enable; neither flag gives Normal.
                    if (pin.LargeSink == OptionSwitch.Enable)
                    {
                        model.SinkType = SinkType.Large;
                    }
                    else if (pin.ConstantSink == OptionSwitch.Enable)
                    {
                        model.SinkType = SinkType.Constant;
                    }
                    else
                    {
                        model.SinkType = SinkType.Normal;
                    }

                    _ioModelGroup.Add(model);
                    // Must come after Add because the handler looks the row up by name in
                    // _ioModelGroup; a pin with register pull-high on gets its Pull-High cell
                    // locked and PullHighEnable forced true.
                    PullHighChangedHandler(model.PinName, model.RegPullHighEnable ? "Register" : "Normal");
                    count++;
                }
            }

            // Enables the IR frequency and carrier options only if some row ended up IR.
            IrChangedHandler();
        }

        private void SaveIoModelGroup()
        {
            // Pins and IoModelGroup are matched by index, so every pin in Pins must be an
            // IxbeZoMicronPin; a skipped non-matching pin shifts later rows onto the wrong pins
            // or runs past the end of the list.
            for (int index = 0; index < _maskRom.Pins.Count; index++)
            {
                IxbeZoMicronPin pin = _maskRom.Pins[index] as IxbeZoMicronPin;
                if (pin != null)
                {
                    IoModel model = IoModelGroup[index];
                    // IoType.Normal, or any value other than Ir, Reset and Pwm, is stored as Gpio.
                    switch (model.IoType)
                    {
                        case IoType.Ir:
                            pin.Type = MicronPinType.Ir;
                            break;
                        case IoType.Reset:
                            pin.Type = MicronPinType.Reset;
                            break;
                        case IoType.Pwm:
                            pin.Type = MicronPinType.Pwm;
                            break;
                        default:
                            pin.Type = MicronPinType.Gpio;
                            break;
                    }
                    pin.PullHigh = model.PullHighEnable ? OptionSwitch.Enable : OptionSwitch.Disable;
                    pin.RegisterPH = model.RegPullHighEnable ? OptionSwitch.Enable : OptionSwitch.Disable;
                    // The sink type maps back onto the two flags; Normal clears both.
                    pin.LargeSink = (model.SinkType == SinkType.Large) ? OptionSwitch.Enable : OptionSwitch.Disable;
                    pin.ConstantSink = (model.SinkType == SinkType.Constant) ? OptionSwitch.Enable : OptionSwitch.Disable;
                    pin.PullHighR = model.PullHighResistor;
                    // Written for every pin, though the grid lets only port A pin 1 change it.
                    pin.SlowPad = model.IsSlowPad ? OptionSwitch.Enable : OptionSwitch.Disable;
                }
            }
        }

        /// <summary>
        /// Matches the column header text in a fixed order, so the first branch whose substring
        /// test passes wins, and each click toggles one setting. Null items or columns, and hidden
        /// or disabled cells, leave the row unchanged.
        /// </summary>
        public override void OnCellChanged(DataGridCellInfo cellInfo)
        {
            IoModel model = cellInfo.Item as IoModel;

            if (model == null || cellInfo.Column == null) return;

            string columnHeader = cellInfo.Column.Header.ToString();
            // Toggles between Ir and Normal, replacing a Reset or Pwm type on this row. When the
            // row becomes Ir, every other Ir row goes back to Normal.
            if (columnHeader.Contains("IR") && (model.IrVisibility == Visibility.Visible) && (model.IrEnable))
            {
                model.IoType = (model.IoType == IoType.Ir) ? IoType.Normal : IoType.Ir;
                if (model.IoType == IoType.Ir)
                {
                    foreach (var existModel in _ioModelGroup)
                    {
                        if ((existModel.PinName != model.PinName) && (existModel.IoType == IoType.Ir))
                        {
                            existModel.IoType = IoType.Normal;
                        }
                    }
                }
            }
            else if (columnHeader.Contains("Reset") && (model.ResetVisibility == Visibility.Visible) &&
                     (model.ResetEnable))
            {
                // Same exclusive toggle as IR: the newly chosen Reset pin clears Reset from every
                // other row.
                model.IoType = (model.IoType == IoType.Reset) ? IoType.Normal : IoType.Reset;

                if (model.IoType == IoType.Reset)
                {
                    foreach (var existModel in _ioModelGroup)
                    {
                        if ((existModel.PinName != model.PinName) && (existModel.IoType == IoType.Reset))
                        {
                            existModel.IoType = IoType.Normal;
                        }
                    }
                }
            }
            else if (columnHeader.Contains("PWM") && (model.PwmVisibility == Visibility.Visible) && (model.PwmEnable))
            {
                // Unlike IR and Reset, PWM clears no other rows, so several pins may be Pwm at
                // once.
                model.IoType = (model.IoType == IoType.Pwm) ? IoType.Normal : IoType.Pwm;
            }
            else if (columnHeader.Contains("Register"))
            {
                // This branch is tested before the Pull-High one, so a header containing both
                // words is handled as register pull-high.
                if (!model.IsRegPhEnable)
                    return;
                model.RegPullHighEnable = !model.RegPullHighEnable;
            }
            else if (columnHeader.Contains("Weak") || columnHeader.Contains("Strong"))
            {
                if (!model.IsPullHighREnable)
                    return;
                // Weak becomes Strong, and any other value becomes Weak.
                model.PullHighResistor = model.PullHighResistor == PullHighR.Weak
                    ? PullHighR.Strong
                    : PullHighR.Weak;
            }
            else if (columnHeader.Contains("Pull-High"))
            {
                if (!model.IsPullHighEnable)
                    return;
                model.PullHighEnable = !model.PullHighEnable;
            }
            else if (columnHeader.Contains("Large Sink"))
            {
                if (!model.IsSinkTypeEnable)
                    return;
                // Cycles Constant to Large to Normal: a Constant pin first becomes Large, and a
                // second click clears it to Normal; this cell never selects Constant.
                model.SinkType = (model.SinkType == SinkType.Large) ? SinkType.Normal : SinkType.Large;
            }
            else if (columnHeader == "Slow")
            {
                // The header must equal "Slow" exactly, unlike the substring tests above.
                if (model.SlowPadVisibility != Visibility.Visible)
                    return;
                model.IsSlowPad = !model.IsSlowPad;
            }
        }

        /// <summary>
        /// Enables or disables the IR frequency and carrier options together, based on whether any
        /// row is currently IR; each row also receives it as IrChangedAction.
        /// </summary>
        private void IrChangedHandler()
        {
            bool enable = GetIrSelected();
            IrFrequencyVm.IsEnable = enable;
            IrCarrierVm.IsEnable = enable;
        }

        private bool GetIrSelected()
        {
            foreach (var existModel in _ioModelGroup)
            {
                if (existModel.IoType == IoType.Ir)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only acts when type is "Register"; other types leave every row unchanged. For each row
        /// with that pin name, register pull-high on disables the Pull-High cell and forces
        /// PullHighEnable true. Off re-enables the cell and leaves PullHighEnable as it was. E.g. a
        /// pin loaded with RegisterPH Enable and PullHigh Disable shows pull-high on, and Save then
        /// stores PullHigh Enable.
        /// </summary>
        private void PullHighChangedHandler(string pinName, string type)
        {
            foreach (var existModel in _ioModelGroup)
            {
                if (existModel.PinName == pinName && type == "Register")
                {
                    if (existModel.RegPullHighEnable)
                    {
                        existModel.IsPullHighEnable = false;
                        existModel.PullHighEnable = true;
                    }
                    else
                    {
                        existModel.IsPullHighEnable = true;
                    }
                }
            }
        }

        /// <summary>
        /// Inverse of GetPwmCurrentOptionSelect; OptionOne, or any unmapped option, saves as
        /// Normal.
        /// </summary>
        private PwmCurrent GetPwmCurrentEnum(OptionSelect option)
        {
            switch (option)
            {
                case OptionSelect.OptionTwo: return PwmCurrent.Large;
                case OptionSelect.OptionThree: return PwmCurrent.Ultra;
                default: return PwmCurrent.Normal;
            }
        }

        /// <summary>
        /// Any PwmCurrent other than Large or Ultra shows as OptionOne, the Normal choice.
        /// </summary>
        private OptionSelect GetPwmCurrentOptionSelect(PwmCurrent pwmCurrent)
        {
            switch (pwmCurrent)
            {
                case PwmCurrent.Large: return OptionSelect.OptionTwo;
                case PwmCurrent.Ultra: return OptionSelect.OptionThree;
                default: return OptionSelect.OptionOne;
            }
        }

        /// <summary>
        /// Shows the halt-mode message only while LVR in halt mode is Enable, and collapses it
        /// otherwise.
        /// </summary>
        private void LvrHaltModeChanged()
        {
            LvrHaltModeMsgVisibility = LvrHaltModeVm.Option == OptionSwitch.Enable
                ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion
    }
}
