/*
 * Backs the hardware-option editor for one mask ROM with one IoModel row per pin, plus chip-wide
 * IR, VDD, PWM current, LVD and buzzer option view models. Load fills these from the current mask
 * ROM or from a configure file checked against it. While the user clicks cells, OnCellChanged
 * toggles row options, and the row callbacks keep pull-high locks and IR option availability in
 * step. Save copies everything back into the constructor's mask ROM and pairs rows with its pins
 * by position.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy4Plus.Model;
using Quaneno.Chips.Gui.Service;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.Core;
using PwmCurrent = Quaneno.Core.PwmCurrent;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy4Plus.ViewModel
{
    /// <summary>
    /// Edits one IxbeZoVirtualMaskRom: Load fills the pin grid and chip-wide option view models
    /// from it or from a file, and Save writes them back to the same instance.
    /// </summary>
    public class HwOptionNy4PlusViewModel : AbstractHwOptionViewModel
    {
        private readonly IxbeZoVirtualMaskRom _maskRom;

        private readonly ObservableCollection<IoModel> _ioModelGroup = new ObservableCollection<IoModel>();
        public ObservableCollection<IoModel> IoModelGroup
        {
            get
            {
                return _ioModelGroup;
            }
        }

        public IrFrequencyOptionViewModel IrFrequencyVm { get; } = new IrFrequencyOptionViewModel();
        public IrCarrierOptionViewModel IrCarrierVm { get; } = new IrCarrierOptionViewModel();
        public VddOptionViewModel VddVm { get; } = new VddOptionViewModel();
        public CustomThreeOptionViewModel PwmCurrentVm { get; } = new CustomThreeOptionViewModel();
        public EnableDisableViewModel LvdVm { get; } = new EnableDisableViewModel();
        public EnableDisableViewModel AudioOutputToBuzzerVm { get; } = new EnableDisableViewModel();

        private const string PwmHeader = "PWM Current";
        private const string AudioOutputToBuzzerHeader = "Audio Output to Buzzer";
        private PackageTestModeOption _packageTestModeOption;

        public HwOptionNy4PlusViewModel(Quaneno.Core.IMicronMaskRom maskRom, Quaneno.Chips.Gui.Microns.MaskOptionWindowConfig config) : base(maskRom, config)
        {       
            // The as cast gives null for any other mask ROM type.
            _maskRom = maskRom as IxbeZoVirtualMaskRom;
            _packageTestModeOption = config.PackageTestModeOption;
            Initialize(config);

            ExpandBtnVisibility = Visibility.Visible;
            DataGridRowHeight = new GridLength(220.0);
        }

        /// <summary>
        /// With an empty path, the rows and options come from _maskRom itself. With a path, the
        /// file's data is applied through ConfigBlockConverter to the body MaskRomManager returns
        /// for _maskRom.Id, and that result becomes the source.
        /// </summary>
        protected override void Load(string filePath)
        {
            IxbeZoVirtualMaskRom newMaskRom = _maskRom;
            if (!string.IsNullOrEmpty(filePath))
            {
                // Any other configure file type becomes null here and is rejected with the same
                // message key as a failed conversion.
                var configureFile = ConfigureFileManager.Read(filePath).ConfigureFile as IxbeZoVirtualConfigureFile;
                if (configureFile == null)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }

                var file = (IMicronMaskRom)MaskRomManager.GetBody(_maskRom.Id);
                // A file for another chip family is rejected before any of its data is applied.
                if (file.Family != configureFile.ChipFamily)
                {
                    throw new ArgumentException(string.Format(MessageService.GetMessageString("E0001"), MessageService.Replace("NY5D")));
                }
                IMicronMaskRom tempMaskRom = file;
                // LoadFrom may replace tempMaskRom through ref, so the result is re-read and
                // type-checked below.
                if (ConfigBlockConverter.LoadFrom(configureFile.Data, ref tempMaskRom) == false)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }

                newMaskRom = tempMaskRom as IxbeZoVirtualMaskRom;
                if (newMaskRom == null)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }
                // Rows are cleared only on this path and only after every check has passed, so a
                // rejected file leaves the grid as it was; with an empty path, CreateIoModelGroup
                // adds to whatever rows already exist.
                this._ioModelGroup.Clear();
            }

            CreateIoModelGroup(newMaskRom);

            IrFrequencyVm.Freq500Visibility = Visibility.Visible;
            IrFrequencyVm.IrFrequency = newMaskRom.IrFrequency;
            IrCarrierVm.IrCarrier = newMaskRom.IrCarry;
            IrCarrierVm.DefaultIrCarrier = IrCarry.FULLWAVE;
            VddVm.Vdd = newMaskRom.VddVoltage;

            PwmCurrentVm.HeaderText = PwmHeader;
            PwmCurrentVm.OptionOneText = GetPwmCurrentText(PwmCurrent.NORMAL);
            PwmCurrentVm.OptionTwoText = GetPwmCurrentText(PwmCurrent.LARGE);
            PwmCurrentVm.OptionThreeText = GetPwmCurrentText(PwmCurrent.ULTRA);
            // Maps the stored PwmCurrent to the slot whose label was set just above; for example,
            // ULTRA selects OptionThree, labelled "Ultra".
            PwmCurrentVm.Option = GetPwmCurrentOptionSelect(newMaskRom.PwmCurrent);
            PwmCurrentVm.DefaultOption = OptionSelect.OptionOne;
            PwmCurrentVm.ControlVisibility = Visibility.Visible;

            LvdVm.ControlVisibility = Visibility.Visible;
            LvdVm.DefaultOption = OptionSwitch.ON;
            LvdVm.HeaderText = "LVD";
            LvdVm.IsEnable = true;
            LvdVm.Option = newMaskRom.LvdEnable;

            AudioOutputToBuzzerVm.HeaderText = AudioOutputToBuzzerHeader;
            AudioOutputToBuzzerVm.DefaultOption = OptionSwitch.OFF;
            AudioOutputToBuzzerVm.Option = newMaskRom.AudioOutputToBuzzer;
        }

        /// <summary>
        /// Rows are written first, then the chip-wide options, all into _maskRom; a configure file
        /// is written only when a path is given.
        /// </summary>
        protected override void Save(string filePath)
        {
            SaveIoModelGroup();
            _maskRom.IrFrequency = IrFrequencyVm.IrFrequency;
            _maskRom.IrCarry = IrCarrierVm.IrCarrier;
            _maskRom.VddVoltage = VddVm.Vdd;
            // GetPwmCurrentEnum reverses the mapping Load used, so an unchanged selection saves
            // the same PwmCurrent it loaded.
            _maskRom.PwmCurrent = GetPwmCurrentEnum(PwmCurrentVm.Option);
            _maskRom.LvdEnable = LvdVm.Option;
            _maskRom.AudioOutputToBuzzer = AudioOutputToBuzzerVm.Option;
            if (!string.IsNullOrEmpty(filePath))
            {
                MaskOptionWindowManager.CreateConfigureFile(filePath, _maskRom);
            }
        }

        /// <summary>
        /// Adds one row per IxbeZoVirtualMicronPin in pin order. Other pin types are skipped and
        /// leave no row, and the alternate background follows that row count.
        /// </summary>
        private void CreateIoModelGroup(IxbeZoVirtualMaskRom maskRom)
        {
            var index = 0;
            foreach (var pin in maskRom.Pins)
            {
                var pin4Plus = pin as IxbeZoVirtualMicronPin;
                if (pin4Plus != null)
                {
                    // Initializer order matters here. PullHighChangedAction is set before
                    // RegPullHighEnable and PullHighEnable, so their setters call the handler, but
                    // the row is not yet in _ioModelGroup and the handler finds nothing to change.
                    // IrChangedAction is set last, so the initializer never fires it.
                    var model = new IoModel
                    {
                        PinName = $"{ConvertUtility.GetPortString(pin4Plus.Port)}.{pin4Plus.Feet}",
                        IoType = IoType.Normal,
                        IsPullHighEnable = true,
                        IsRegPhEnable = true,
                        IsSinkTypeEnable = true,
                        IsSlowPad = pin4Plus.SlowPad == OptionSwitch.ON,
                        PullHighChangedAction = PullHighChangedHandler,
                        RegPullHighEnable = pin4Plus.RegisterPH == OptionSwitch.ON,
                        PullHighEnable = pin4Plus.PullHigh == OptionSwitch.ON,
                        PullHighResistor = pin4Plus.PullHighR,
                        IrVisibility = pin4Plus.Supports(MicronPinFunction.IR) ? Visibility.Visible : Visibility.Hidden,
                        ResetVisibility = pin4Plus.Supports(MicronPinFunction.RESET) ? Visibility.Visible : Visibility.Hidden,
                        SlowPadVisibility = pin4Plus.Port == MicronPort.SP1 && pin4Plus.Feet == 1 ? Visibility.Visible : Visibility.Hidden,
                        BackgroundBrush = BackgroundBrushList[index % 2],
                        IrChangedAction = IrChangedHandler,
                    };
                    // Setting the mode runs IoModel's cascade, which clears register pull-high,
                    // resets the sink and forces pull-high on for Reset and off for Ir.
                    switch (pin4Plus.Type)
                    {
                        case MicronPinType.IR:
                            {
                                model.IoType = IoType.Ir;
                                break;
                            }
                        case MicronPinType.RESET:
                            {
                                model.IoType = IoType.Reset;
                                // The Reset cascade forced pull-high on, and this line restores
                                // the pin's stored value. An Ir row keeps pull-high off whatever
                                // the pin stored.
                                model.PullHighEnable = pin4Plus.PullHigh == OptionSwitch.ON;
                                break;
                            }
                    }

                    // LargeSink wins when both switches are on: LargeSink ON with ConstantSink ON
                    // gives Large. This also replaces the Normal sink that the mode cascade set.
                    if (pin4Plus.LargeSink == OptionSwitch.ON)
                    {
                        model.SinkType = SinkType.Large;
                    }
                    else if (pin4Plus.ConstantSink == OptionSwitch.ON)
                    {
                        model.SinkType = SinkType.Constant;
                    }
                    else
                    {
                        model.SinkType = SinkType.Normal;
                    }

                    _ioModelGroup.Add(model);
                    // Repeats the pull-high callback now that the row can be found. With register
                    // pull-high on, it locks the pull-high box and forces pull-high on; with
                    // "Normal" the handler does nothing.
                    PullHighChangedHandler(model.PinName, model.RegPullHighEnable ? "Register" : "Normal");
                    index++;
                }
            }
            // Runs once after all rows exist, because an IR row's own mode change fired the
            // callback before that row was added.
            IrChangedHandler();
        }

        private void SaveIoModelGroup()
        {
            // Row i is matched to pin i, which only holds when every pin is an
            // IxbeZoVirtualMicronPin; a skipped pin shifts the rows and can push the index past
            // the end.
            for (var i = 0; i < this._maskRom.Pins.Count; i++)
            {
                var pin = this._maskRom.Pins[i] as IxbeZoVirtualMicronPin;
                if (pin != null)
                {
                    var ioModel = IoModelGroup[i];
                    // IoType maps back one to one: Ir gives IR, Reset gives RESET, and anything
                    // else gives NORMAL.
                    switch (ioModel.IoType)
                    {
                        case IoType.Ir:
                            pin.Type = MicronPinType.IR;
                            break;
                        case IoType.Reset:
                            pin.Type = MicronPinType.RESET;
                            break;
                        default:
                            pin.Type = MicronPinType.NORMAL;
                            break;
                    }
                    pin.PullHigh = ioModel.PullHighEnable ? OptionSwitch.ON : OptionSwitch.OFF;
                    pin.RegisterPH = ioModel.RegPullHighEnable ? OptionSwitch.ON : OptionSwitch.OFF;
                    // SinkType is split into two switches with at most one ON: Large sets only
                    // LargeSink, Constant sets only ConstantSink, and Normal leaves both OFF.
                    pin.LargeSink = ioModel.SinkType == SinkType.Large ? OptionSwitch.ON : OptionSwitch.OFF;
                    pin.ConstantSink = ioModel.SinkType == SinkType.Constant ? OptionSwitch.ON : OptionSwitch.OFF;
                    pin.PullHighR = ioModel.PullHighResistor;
                    pin.SlowPad = ioModel.IsSlowPad ? OptionSwitch.ON : OptionSwitch.OFF;
                }
            }
        }

        /// <summary>
        /// Toggles one option of the clicked row, choosing it by header text. Headers are tested by
        /// substring in this order, so a header containing both "Register" and "Pull-High" goes to
        /// the Register branch, while "Slow" must match exactly. Each branch returns without change
        /// when its gate flag is off.
        /// </summary>
        public override void OnCellChanged(DataGridCellInfo cellInfo)
        {
            var ioModel = cellInfo.Item as IoModel;
            if (ioModel == null)
            {
                return;
            }
            if (cellInfo.Column == null)
            {
                return;
            }
            var columnHeader = cellInfo.Column.Header.ToString();
            if (columnHeader.Contains("IR") && ioModel.IrVisibility == Visibility.Visible && ioModel.IrEnable)
            {
                // Clicking IR on an IR row returns it to Normal; on a Normal or Reset row it
                // becomes IR, and the IoModel cascade updates the dependent options.
                ioModel.IoType = ioModel.IoType == IoType.Ir ? IoType.Normal : IoType.Ir;
            }
            else if (columnHeader.Contains("Reset") && ioModel.ResetVisibility == Visibility.Visible && ioModel.ResetEnable)
            {
                ioModel.IoType = ioModel.IoType == IoType.Reset ? IoType.Normal : IoType.Reset;
            }
            else if (columnHeader.Contains("Register"))
            {
                if (!ioModel.IsRegPhEnable)
                {
                    return;
                }
                ioModel.RegPullHighEnable = !ioModel.RegPullHighEnable;
            }
            else if (columnHeader.Contains("Weak") || columnHeader.Contains("Strong"))
            {
                if (!ioModel.IsPullHighREnable)
                {
                    return;
                }
                // Any value other than WEAK becomes WEAK, so each click flips between the two
                // values.
                ioModel.PullHighResistor = ioModel.PullHighResistor == PullHighR.WEAK ? PullHighR.STRONG : PullHighR.WEAK;
            }
            else if (columnHeader.Contains("Pull-High"))
            {
                if (!ioModel.IsPullHighEnable)
                {
                    return;
                }
                ioModel.PullHighEnable = !ioModel.PullHighEnable;
            }
            else if (columnHeader.Contains("Large Sink"))
            {
                if (!ioModel.IsSinkTypeEnable)
                {
                    return;
                }
                // Only Large is reachable from here: Large goes to Normal, while Normal or
                // Constant becomes Large.
                ioModel.SinkType = ioModel.SinkType == SinkType.Large ? SinkType.Normal : SinkType.Large;
            }
            else if (columnHeader == "Slow")
            {
                if (ioModel.SlowPadVisibility != Visibility.Visible)
                {
                    return;
                }
                ioModel.IsSlowPad = !ioModel.IsSlowPad;
            }
        }

        /// <summary>
        /// Enables the IR frequency and carrier options only while at least one row is in IR mode;
        /// switching the last IR row back to Normal disables both.
        /// </summary>
        private void IrChangedHandler()
        {
            var isSelected = GetIrSelected();
            IrFrequencyVm.IsEnable = isSelected;
            IrCarrierVm.IsEnable = isSelected;
        }

        private bool GetIrSelected()
        {
            foreach (var ioModel in _ioModelGroup)
            {
                if (ioModel.IoType == IoType.Ir)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Acts only on "Register" notifications for rows whose name is pinName. Register pull-high
        /// on locks the pull-high box and forces pull-high on; off unlocks the box without changing
        /// its value. Forcing pull-high on calls back here with "Normal", which does nothing, so
        /// there is no further recursion.
        /// </summary>
        private void PullHighChangedHandler(string pinName, string type)
        {
            foreach (var ioModel in _ioModelGroup)
            {
                if (ioModel.PinName == pinName && type == "Register")
                {
                    if (ioModel.RegPullHighEnable)
                    {
                        ioModel.IsPullHighEnable = false;
                        ioModel.PullHighEnable = true;
                    }
                    else
                    {
                        ioModel.IsPullHighEnable = true;
                    }
                }
            }
        }

        /// <summary>
        /// The inverse of GetPwmCurrentOptionSelect; an unknown option falls back to NORMAL, just
        /// as an unknown PwmCurrent falls back to OptionOne.
        /// </summary>
        private PwmCurrent GetPwmCurrentEnum(OptionSelect option)
        {
            switch (option)
            {
                case OptionSelect.OptionTwo:
                    return PwmCurrent.LARGE;
                case OptionSelect.OptionThree:
                    return PwmCurrent.ULTRA;
                default:
                    return PwmCurrent.NORMAL;
            }
        }

        private OptionSelect GetPwmCurrentOptionSelect(PwmCurrent pwmCurrent)
        {
            switch (pwmCurrent)
            {
                case PwmCurrent.LARGE:
                    return OptionSelect.OptionTwo;
                case PwmCurrent.ULTRA:
                    return OptionSelect.OptionThree;
                default:
                    return OptionSelect.OptionOne;
            }
        }

        /// <summary>
        /// Labels for the three PWM slots; any other value gets an empty label.
        /// </summary>
        private string GetPwmCurrentText(PwmCurrent pwmCurrent)
        {
            switch (pwmCurrent)
            {
                case PwmCurrent.NORMAL:
                    return "Normal";
                case PwmCurrent.LARGE:
                    return "Large";
                case PwmCurrent.ULTRA:
                    return "Ultra";
                default:
                    return string.Empty;
            }
        }
    }
}
