/*
 * Edits the NY5 hardware mask options: the IR, PWM, VDD, pull-high resistor, system clock and
 * pause/resume settings, plus the pin type and Large Sink setting of each pin shown as an IoModel
 * row. Load copies values from the mask ROM, or from a configuration file when a path is given,
 * into the sub view models and the rows. OnCellChanged turns grid cell clicks into IoType and
 * Large Sink changes. Save writes them back into the held mask ROM by pin index and optionally
 * writes a configuration file. The IR frequency and carrier options stay enabled only while at
 * least one row uses an IR output type.
 */
using System;
using System.Collections.ObjectModel;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY5.Model;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.Service;
using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.Core;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY5.ViewModel
{
    public class HwOptionNy5ViewModel : AbstractHwOptionViewModel
    {
        /// <summary>
        /// Each sub view model is created once and exposed read-only, so the view binds to the same
        /// instances that Load fills and Save reads.
        /// </summary>
        private readonly IrFrequencyOptionViewModel _irFrequencyVm = new IrFrequencyOptionViewModel();
        private readonly IrCarrierOptionViewModel _irCarrierVm = new IrCarrierOptionViewModel();
        private readonly PullHighResistorOptionViewModel _pullHighResistorVm = new PullHighResistorOptionViewModel();
        private readonly PwmCurrentOptionViewModel _pwmCurrentVm = new PwmCurrentOptionViewModel();
        private readonly VddOptionViewModel _vddVm = new VddOptionViewModel();
        private readonly SystemClockOptionViewModel _systemClockVm = new SystemClockOptionViewModel();
        /// <summary>
        /// Set from the constructor argument through an as-cast, so it is null when the mask ROM is
        /// not an NY5MaskRom.
        /// </summary>
        private Quaneno.Core.NY5MaskRom _maskRom;

        private const string PwmCurrentLargeText = "Large";

        private const string PullHighResistorWeakText = "Weak (850K)";
        private const string PullHighResistorStrongText = "Strong (480K)";

        private const string SystemClockLowText = "1 MHz";
        private const string SystemClockHighText = "2 MHz";

        /// <summary>
        /// Shown as the I/O column name on chips that support open drain; both texts contain "I/O",
        /// which OnCellChanged relies on to recognise that column.
        /// </summary>
        private const string IoPullHighText = "      I/O\n(Pull High)";
        private const string IoText = "I/O";

        private OptionSwitch _pauseResume;
        private Visibility _pauseResumeVisibility;
        private string _ioPullHighName;
        private Visibility _openDrainVisibility;

        public IrFrequencyOptionViewModel IrFrequencyVm => _irFrequencyVm;
        public IrCarrierOptionViewModel IrCarrierVm => _irCarrierVm;
        public PullHighResistorOptionViewModel PullHighResistorVm => _pullHighResistorVm;
        public PwmCurrentOptionViewModel PwmCurrentVm => _pwmCurrentVm;
        public VddOptionViewModel VddVm => _vddVm;
        public SystemClockOptionViewModel SystemClockVm => _systemClockVm;

        public OptionSwitch PauseResume
        {
            get => _pauseResume;
            set
            {
                if (_pauseResume == value)
                {
                    return;
                }
                _pauseResume = value;
                RaisePropertyChanged(nameof(PauseResume));
            }
        }

        public Visibility PauseResumeVisibility
        {
            get => _pauseResumeVisibility;
            set
            {
                if (_pauseResumeVisibility == value)
                {
                    return;
                }
                _pauseResumeVisibility = value;
                RaisePropertyChanged(nameof(PauseResumeVisibility));
            }
        }

        public string IoPullHighName
        {
            get => _ioPullHighName;
            set
            {
                if (_ioPullHighName == value)
                {
                    return;
                }
                _ioPullHighName = value;
                RaisePropertyChanged(nameof(IoPullHighName));
            }
        }

        public Visibility OpenDrainVisibility
        {
            get => _openDrainVisibility;
            set
            {
                if (_openDrainVisibility == value)
                {
                    return;
                }
                _openDrainVisibility = value;
                RaisePropertyChanged(nameof(OpenDrainVisibility));
            }
        }

        private readonly ObservableCollection<IoModel> _ioModelGroup;
        public ObservableCollection<IoModel> IoModelGroup => _ioModelGroup;

        /// <summary>
        /// Taken from the window configuration; it may be null, in which case
        /// CheckOptionEnableState leaves every row option enabled.
        /// </summary>
        private readonly PackageTestModeOption _packagetTestModeOption;

        /// <summary>
        /// The row collection and the test mode option are assigned before Initialize runs,
        /// presumably because it leads to Load, which fills the rows and checks pins against the
        /// test mode option.
        /// </summary>
        public HwOptionNy5ViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config) : base(maskRom, config)
        {
            _maskRom = maskRom as NY5MaskRom;
            _ioModelGroup = new ObservableCollection<IoModel>();
            _packagetTestModeOption = config.PackageTestModeOption;
            Initialize(config);
        }

        /// <summary>
        /// With an empty path the held mask ROM is shown as it is. With a path, the file must be an
        /// NY5 configuration whose chip family matches this chip's body; otherwise an
        /// ArgumentException with a MessageService message is thrown before any row is touched. The
        /// loaded body only feeds the displayed values: _maskRom keeps its reference, and Save
        /// later writes the edited values into it.
        /// </summary>
        protected override void Load(string filePath)
        {
            var maskRom = _maskRom;
            if (!string.IsNullOrEmpty(filePath))
            {
                var result = ConfigureFileManager.Read(filePath);
                var configFile = result.ConfigureFile as NY5ConfigureFile;
                if (configFile == null)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }

                // Uses the body registered for this chip's Id as the target that the file's data
                // is decoded into.
                var body = (IMicronMaskRom)MaskRomManager.GetBody(_maskRom.Id);
                if (body.Family != configFile.ChipFamily)
                {
                    throw new ArgumentException(string.Format(MessageService.GetMessageString("E0001"),
                        MessageService.Replace("NY5")));
                }

                // Passed by ref, so the converter may replace body; the NY5MaskRom cast below is
                // checked on the result.
                var loaded = ConfigBlockConverter.LoadFrom(configFile.Data, ref body);
                if (!loaded)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }

                maskRom = body as NY5MaskRom;
                if (maskRom == null)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }

                // Clearing happens only after every check passed, so a rejected file leaves the
                // current rows in place. Without a path the rows are not cleared before
                // CreateIoModelGroup adds new ones.
                _ioModelGroup.Clear();
            }

            // While rows are built, each IR-capable row's IoType setter runs
            // ChangeIrOptionEnableStatus before that row is in the collection, so the last IR row
            // would be missed. This explicit call after building scans the complete group.
            CreateIoModelGroup(maskRom);
            ChangeIrOptionEnableStatus();

            // Both the column name and the Open Drain column depend on the same OpenDrainFunction
            // check.
            IoPullHighName = maskRom.Supports(HardwareFunction.OpenDrainFunction) ? IoPullHighText : IoText;
            OpenDrainVisibility = maskRom.Supports(HardwareFunction.OpenDrainFunction)
                ? Visibility.Visible
                : Visibility.Collapsed;

            IrFrequencyVm.Freq500Visibility = Visibility.Collapsed;
            // A stored value that casts to -1 falls back to a default; VddVoltage, PullHighR and
            // PauseResume below use the same -1 check with their own defaults.
            IrFrequencyVm.IrFrequency = ((int)maskRom.IrFreq == -1) ? IrFreq.Freq28khz : maskRom.IrFreq;

            IrCarrierVm.IrCarrier = maskRom.IrCarry == IrCarry.Unknown
                ? IrCarry.Normal
                : maskRom.IrCarry;
            IrCarrierVm.DefaultIrCarrier = IrCarry.Normal;

            // The core PwmCurrent value is mapped to the view's Large/other choice by
            // ConvertUtility; Save maps it back.
            PwmCurrentVm.PwmCurrent = ConvertUtility.GetPwmCurrentValue(maskRom.PwmCurrent);
            PwmCurrentVm.LargeText = PwmCurrentLargeText;
            PwmCurrentVm.PwmCurrentVisibility = maskRom.Supports(HardwareFunction.PwmCurrentFunction) ? Visibility.Visible : Visibility.Collapsed;

            VddVm.Vdd = ((int)maskRom.Vdd == -1) ? VddVoltage.Vdd25 : maskRom.Vdd;

            PullHighResistorVm.WeakText = PullHighResistorWeakText;
            PullHighResistorVm.StrongText = PullHighResistorStrongText;
            PullHighResistorVm.PullHighResistor = ((int)maskRom.PullHighR == -1) ? PullHighR.Normal : maskRom.PullHighR;
            PullHighResistorVm.DefaultPullHighR = PullHighR.Normal;

            SystemClockVm.LowClockText = SystemClockLowText;
            SystemClockVm.HighClockText = SystemClockHighText;
            // OneMegahertz is passed as the fallback clock for ConvertUtility to use.
            SystemClockVm.SystemClock = ConvertUtility.GetSystemClockValue(maskRom.SystemClock, SystemClock.OneMegahertz);

            PauseResume = ((int)maskRom.PauseResume == -1) ? OptionSwitch.Disable : maskRom.PauseResume;
            PauseResumeVisibility = maskRom.Supports(HardwareFunction.PauseResume)
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        /// <summary>
        /// Writes the view state into _maskRom first and only then, when a path is given, creates
        /// the configuration file from it, so the file holds the edited values.
        /// </summary>
        protected override void Save(string filePath)
        {
            _maskRom.IrFreq = IrFrequencyVm.IrFrequency;
            _maskRom.IrCarry = IrCarrierVm.IrCarrier;
            // Only Large maps to Ma; every other view choice is saved as Ua. Likewise only
            // HighClock saves as TwoMegahertz below.
            _maskRom.PwmCurrent = PwmCurrentVm.PwmCurrent == Common.ViewModel.PwmCurrent.Large
                ? Quaneno.Core.PwmCurrent.Ma
                : Quaneno.Core.PwmCurrent.Ua;
            _maskRom.Vdd = VddVm.Vdd;
            _maskRom.PullHighR = PullHighResistorVm.PullHighResistor;
            _maskRom.SystemClock = SystemClockVm.SystemClock == Common.ViewModel.SysClock.HighClock
                ? SystemClock.TwoMegahertz
                : SystemClock.OneMegahertz;
            _maskRom.PauseResume = PauseResume;

            // Row i is taken for pin i, which relies on IoModelGroup holding one row per pin in
            // the same order as _maskRom.Pins.
            for (var i = 0; i < _maskRom.Pins.Count; i++)
            {
                var pin = _maskRom.Pins[i] as NY5MicronPin;
                if (pin == null)
                {
                    continue;
                }

                var ioModel = IoModelGroup[i];
                SetIoType(pin, ioModel.IoType);
                pin.LargeSink = ioModel.LargeSinkEnable ? OptionSwitch.Enable : OptionSwitch.Disable;
            }

            if (!string.IsNullOrEmpty(filePath))
            {
                MaskOptionWindowManager.CreateConfigureFile(filePath, _maskRom);
            }
        }

        /// <summary>
        /// Builds one row per NY5MicronPin in pin order; pins of another type are skipped and do
        /// not advance the row index.
        /// </summary>
        private void CreateIoModelGroup(NY5MaskRom maskRom)
        {
            var index = 0;
            foreach (var micronPin in maskRom.Pins)
            {
                var ny5MicronPin = micronPin as NY5MicronPin;
                if (ny5MicronPin == null)
                {
                    continue;
                }

                // The name has the form port string, dot, pin number, and is what package test
                // mode pin names are compared with. The brush index alternates 0, 1, 0, 1 over the
                // added rows to stripe the grid.
                var ioModel = new IoModel
                {
                    PinName = $"{ConvertUtility.GetPortString(ny5MicronPin.Port)}.{ny5MicronPin.Feet}",
                    LargeSinkEnable = ny5MicronPin.LargeSink == OptionSwitch.Enable,
                    IrVisibility = Visibility.Hidden,
                    ResetVisibility = Visibility.Hidden,
                    OscVisibility = Visibility.Hidden,
                    BackgroundBrush = BackgroundBrushList[index % 2]
                };

                if (ny5MicronPin.Supports(MicronPinFunction.ResetControl))
                {
                    ioModel.ResetVisibility = Visibility.Visible;
                }

                // Only IR-capable rows get the callback, so only their type changes re-check the
                // IR options.
                if (ny5MicronPin.Supports(MicronPinFunction.RemoteControl))
                {
                    ioModel.IrVisibility = Visibility.Visible;
                    ioModel.IrOutputStatusChange = ChangeIrOptionEnableStatus;
                }

                if (ny5MicronPin.Supports(MicronPinFunction.Oscillator))
                {
                    ioModel.OscVisibility = Visibility.Visible;
                }

                // Assigned after the visibilities and callback are set, so the IoType setter's
                // Large Sink rule and IR callback both apply to the loaded type.
                ioModel.IoType = GetIoType(ny5MicronPin);
                // Runs after the name is set, because package test mode pins are matched by
                // PinName.
                CheckOptionEnableState(ioModel);
                _ioModelGroup.Add(ioModel);

                index++;
            }
        }

        /// <summary>
        /// Maps a clicked cell to a change of the row's IoType or Large Sink value by matching text
        /// in the column header. The branches are tested in order and the first matching header
        /// wins; a branch whose option is disabled or hidden makes the click do nothing. Clicks on
        /// a non-IoModel item or a cell without a column are ignored.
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

            var header = cellInfo.Column.Header.ToString();
            // Matches both I/O header texts; a header that also contains "Open Drain" selects open
            // drain, any other I/O header selects pull-high I/O.
            if (header.Contains(IoText))
            {
                if (!ioModel.BiDirEnable)
                {
                    return;
                }

                ioModel.IoType = header.Contains("Open Drain") ? IoType.IoOpenDrain : IoType.IoPullHigh;
            }
            else if (header.Contains("Output Low") && ioModel.OutputEnable)
            {
                ioModel.IoType = IoType.InitialOutputLow;
            }
            else if (header.Contains("Output High") && ioModel.OutputEnable)
            {
                ioModel.IoType = IoType.InitialOutputHigh;
            }
            else if (header.Contains("IR Low") && ioModel.IrEnable)
            {
                // IR cells on pins without remote control are hidden, so a click on them is
                // ignored.
                if (ioModel.IrVisibility != Visibility.Visible)
                {
                    return;
                }

                ioModel.IoType = IoType.InitialIrLow;
            }
            else if (header.Contains("IR High") && ioModel.IrEnable)
            {
                if (ioModel.IrVisibility != Visibility.Visible)
                {
                    return;
                }

                ioModel.IoType = IoType.InitialIrHigh;
            }
            else if (header.Contains("Floating"))
            {
                // One branch serves both the Input and Reset floating columns; a Reset header on a
                // pin without reset control stops here. For example, "Reset" with ResetEnable
                // false leaves the type unchanged.
                if (header.Contains("Reset") && (ioModel.ResetVisibility != Visibility.Visible))
                {
                    return;
                }

                if (header.Contains("Input") && ioModel.InputEnable)
                {
                    ioModel.IoType = IoType.InputFloating;
                }

                if (header.Contains("Reset") && ioModel.ResetEnable)
                {
                    ioModel.IoType = IoType.ResetFloating;
                }
            }
            else if (header.Contains("Pull-High"))
            {
                // Same rule as the Floating branch, choosing InputPullHigh or ResetPullHigh.
                if (header.Contains("Reset") && (ioModel.ResetVisibility != Visibility.Visible))
                {
                    return;
                }

                if (header.Contains("Input") && ioModel.InputEnable)
                {
                    ioModel.IoType = IoType.InputPullHigh;
                }

                if (header.Contains("Reset") && ioModel.ResetEnable)
                {
                    ioModel.IoType = IoType.ResetPullHigh;
                }
            }
            else if ((header == "OSC") && ioModel.OscEnable)
            {
                // The OSC header is compared exactly rather than with Contains, and hidden OSC
                // cells are ignored.
                if (ioModel.OscVisibility != Visibility.Visible)
                {
                    return;
                }

                ioModel.IoType = IoType.ExtOsc;
            }
            else if (header.Contains("Large Sink"))
            {
                // Input, reset and OSC types clear this flag in the IoModel setter, so Large Sink
                // can only be toggled for output and I/O types.
                if (!ioModel.LargeSinkEnableState)
                {
                    return;
                }
                ioModel.LargeSinkEnable = !ioModel.LargeSinkEnable;
            }
        }

        /// <summary>
        /// Reads a pin's Type together with its InputType or OutputInitial. For example,
        /// GpioResetPin with Floating gives ResetFloating. SetIoType writes the same pairs back.
        /// </summary>
        private IoType GetIoType(NY5MicronPin pin)
        {
            if (pin.Type == MicronPinType.GpioIoPin)
            {
                if (pin.InputType == MicronPinInputType.PullHigh)
                {
                    return IoType.IoPullHigh;
                }
                if (pin.InputType == MicronPinInputType.Floating)
                {
                    return IoType.IoOpenDrain;
                }
            }
            if (pin.Type == MicronPinType.GpioInputPin)
            {
                if (pin.InputType == MicronPinInputType.PullHigh)
                {
                    return IoType.InputPullHigh;
                }
                if (pin.InputType == MicronPinInputType.Floating)
                {
                    return IoType.InputFloating;
                }
            }
            if (pin.Type == MicronPinType.GpioLevelPin)
            {
                if (pin.OutputInitial == OutputInitial.High)
                {
                    return IoType.InitialOutputHigh;    
                }
                if (pin.OutputInitial == OutputInitial.Low)
                {
                    return IoType.InitialOutputLow;
                }
            }
            if (pin.Type == MicronPinType.GpioInitialIr)
            {
                if (pin.OutputInitial == OutputInitial.High)
                {
                    return IoType.InitialIrHigh;    
                }
                if (pin.OutputInitial == OutputInitial.Low)
                {
                    return IoType.InitialIrLow;
                }
            }
            if (pin.Type == MicronPinType.GpioResetPin)
            {
                if (pin.InputType == MicronPinInputType.PullHigh)
                {
                    return IoType.ResetPullHigh;
                }
                if (pin.InputType == MicronPinInputType.Floating)
                {
                    return IoType.ResetFloating;
                }
            }
            if (pin.Type == MicronPinType.GpioOscPin)
            {
                return IoType.ExtOsc;
            }

            // Any combination not matched above, such as an I/O pin with another input type, is
            // shown as pull-high I/O.
            return IoType.IoPullHigh;
        }

        /// <summary>
        /// Sets only the pin fields that the chosen type defines; other IoType values leave the pin
        /// unchanged.
        /// </summary>
        private void SetIoType(NY5MicronPin pin, IoType type)
        {
            switch (type)
            {
                case IoType.IoPullHigh:
                    pin.Type = MicronPinType.GpioIoPin;
                    pin.InputType = MicronPinInputType.PullHigh;
                    break;
                case IoType.IoOpenDrain:
                    pin.Type = MicronPinType.GpioIoPin;
                    pin.InputType = MicronPinInputType.Floating;
                    break;
                case IoType.InputFloating:
                    pin.Type = MicronPinType.GpioInputPin;
                    pin.InputType = MicronPinInputType.Floating;
                    break;
                case IoType.InputPullHigh:
                    pin.Type = MicronPinType.GpioInputPin;
                    pin.InputType = MicronPinInputType.PullHigh;
                    break;
                case IoType.ResetFloating:
                    pin.Type = MicronPinType.GpioResetPin;
                    pin.InputType = MicronPinInputType.Floating;
                    break;
                case IoType.ResetPullHigh:
                    pin.Type = MicronPinType.GpioResetPin;
                    pin.InputType = MicronPinInputType.PullHigh;
                    break;
                case IoType.InitialOutputHigh:
                    pin.Type = MicronPinType.GpioLevelPin;
                    pin.OutputInitial = OutputInitial.High;
                    break;
                case IoType.InitialOutputLow:
                    pin.Type = MicronPinType.GpioLevelPin;
                    pin.OutputInitial = OutputInitial.Low;
                    break;
                case IoType.InitialIrHigh:
                    pin.Type = MicronPinType.GpioInitialIr;
                    pin.OutputInitial = OutputInitial.High;
                    break;
                case IoType.InitialIrLow:
                    pin.Type = MicronPinType.GpioInitialIr;
                    pin.OutputInitial = OutputInitial.Low;
                    break;
                // Only the pin type is set here, so the pin's InputType and OutputInitial keep
                // their previous values.
                case IoType.ExtOsc:
                    pin.Type = MicronPinType.GpioOscPin;
                    break;
            }
        }

        /// <summary>
        /// Enables the IR carrier and frequency options when at least one row is InitialIrHigh or
        /// InitialIrLow; with no rows, or no IR rows, both are disabled.
        /// </summary>
        private void ChangeIrOptionEnableStatus()
        {
            var isEnable = false;
            foreach (var ioModel in IoModelGroup)
            {
                if ((ioModel.IoType != IoType.InitialIrHigh) && (ioModel.IoType != IoType.InitialIrLow))
                {
                    continue;
                }

                isEnable = true;
                break;
            }
            IrCarrierVm.IsEnable = isEnable;
            IrFrequencyVm.IsEnable = isEnable;
        }

        /// <summary>
        /// Applies only when package test mode is enabled; the matching pin is limited to input
        /// only or output only, and all other rows stay fully enabled.
        /// </summary>
        private void CheckOptionEnableState(IoModel ioModel)
        {
            if (_packagetTestModeOption == null)
            {
                return;
            }

            if (!_packagetTestModeOption.IsPackageTestModeEnable)
            {
                return;
            }

            if (_packagetTestModeOption.PackageTestModeInputPin == ioModel.PinName)
            {
                ioModel.BiDirEnable = false;
                ioModel.InputEnable = true;
                ioModel.OutputEnable = false;
                ioModel.IrEnable = false;
                ioModel.ResetEnable = false;
                ioModel.OscEnable = false;
            }

            // Checked after the input pin, so if both configured names match the same row, the
            // output-only restriction is the one that remains.
            if (_packagetTestModeOption.PackageTestModeOutputPin == ioModel.PinName)
            {
                ioModel.BiDirEnable = false;
                ioModel.InputEnable = false;
                ioModel.OutputEnable = true;
                ioModel.IrEnable = false;
                ioModel.ResetEnable = false;
                ioModel.OscEnable = false;
            }
        }
    }
}
