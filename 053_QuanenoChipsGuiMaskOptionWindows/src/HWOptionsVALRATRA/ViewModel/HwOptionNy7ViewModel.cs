/*
 * Turns an NY7 mask ROM into grid rows and option view models, and writes them back on save. Load
 * takes either the held mask ROM or one filled from a configure file. It builds one IoModel per
 * pin and sets each chip-wide option view model from the ROM. Save copies the view values into the
 * held mask ROM, pairing rows with pins by index, and writes a configure file only when given a
 * path. Grid clicks reach OnCellChanged, which toggles the option on the clicked row. The rows
 * call back so that register pull-high locks normal pull-high, and so that IR mode enables the IR
 * carrier and frequency options and can lock the IR pin's Constant Sink.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsVALRATRA.Model;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.Service;
using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsVALRATRA.ViewModel
{
    /// <summary>
    /// View model for the VALRATRA mask option screen: Load fills the per-pin rows and chip-wide options
    /// from the mask ROM or a configuration file, and Save writes them back to the mask ROM.
    /// </summary>
    public class HwOptionNy7ViewModel : AbstractHwOptionViewModel
    {
        #region Member

        /// <summary>
        /// The child view models are created once and only refilled by Load, so the view keeps
        /// binding to the same instances across reloads.
        /// </summary>
        private readonly IrFrequencyOptionViewModel _irFrequencyVm = new IrFrequencyOptionViewModel();

        private readonly IrCarrierOptionViewModel _irCarrierVm = new IrCarrierOptionViewModel();

        private readonly PullHighResistorOptionViewModel _pullHighResistorVm = new PullHighResistorOptionViewModel();

        private readonly PwmCurrentOptionViewModel _pwmCurrentVm = new PwmCurrentOptionViewModel();

        /// <summary>
        /// The order of this array matters. The index is what GetPushPullOutputVolume and
        /// SetPushPullOutputVolume map to a gain, so index 1 is "83%" and P83.
        /// </summary>
        private readonly PushPullOptionItem[] _pushPullOptions = { new PushPullOptionItem("100%", false), new PushPullOptionItem("83%", true), new PushPullOptionItem("66%", false), new PushPullOptionItem("50%", false) };

        private readonly VddOptionViewModel _vddVm = new VddOptionViewModel();

        private readonly SystemClockOptionViewModel _systemClockVm = new SystemClockOptionViewModel();

        /// <summary>
        /// The mask ROM passed to the constructor. Save always writes here, even when Load took its
        /// values from a configure file.
        /// </summary>
        private NY7MaskRom _maskRom;

        private Visibility _pwmCurrentVisibility;

        private int _pushPullSelectedIndex;

        private Visibility _pushPullVisibility;

        /// <summary>
        /// Read by CreateIoModelGroup to lock the Reset and IR cells of the package test pins. It
        /// may be null, in which case no row is locked.
        /// </summary>
        private PackageTestModeOption _packageTestModeOption;

        /// <summary>
        /// Holds one row per NY7 pin in mask ROM pin order; Save pairs row i with pin i.
        /// </summary>
        private readonly ObservableCollection<IoModel> _ioModelGroup;

        public IrFrequencyOptionViewModel IrFrequencyVm
        {
            get { return _irFrequencyVm; }
        }

        public IrCarrierOptionViewModel IrCarrierVm
        {
            get { return _irCarrierVm; }
        }

        public PullHighResistorOptionViewModel PullHighResistorVm
        {
            get { return _pullHighResistorVm; }
        }

        public PwmCurrentOptionViewModel PwmCurrentVm
        {
            get { return _pwmCurrentVm; }
        }

        public Visibility PwmCurrentVisibility
        {
            get { return _pwmCurrentVisibility; }
            set
            {
                if (_pwmCurrentVisibility == value)
                {
                    return;
                }

                _pwmCurrentVisibility = value;
                RaisePropertyChanged("PwmCurrentVisibility");
            }
        }

        public PushPullOptionItem[] PushPullOptions
        {
            get { return _pushPullOptions; }
        }

        public int PushPullSelectedIndex
        {
            get { return _pushPullSelectedIndex; }
            set
            {
                if (_pushPullSelectedIndex == value)
                {
                    return;
                }

                _pushPullSelectedIndex = value;
                RaisePropertyChanged("PushPullSelectedIndex");
            }
        }

        public Visibility PushPullVisibility
        {
            get { return _pushPullVisibility; }
            set
            {
                if (_pushPullVisibility == value)
                {
                    return;
                }

                _pushPullVisibility = value;
                RaisePropertyChanged("PushPullVisibility");
            }
        }

        public VddOptionViewModel VddVm
        {
            get { return _vddVm; }
        }

        public SystemClockOptionViewModel SystemClockVm
        {
            get { return _systemClockVm; }
        }

        public ObservableCollection<IoModel> IoModelGroup
        {
            get { return _ioModelGroup; }
        }

        #endregion

        #region Constructor

        public HwOptionNy7ViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config)
            : base(maskRom, config)
        {
            // maskRom must be an NY7MaskRom, because the cast result is dereferenced below without
            // a null check.
            _maskRom = maskRom as NY7MaskRom;
            _ioModelGroup = new ObservableCollection<IoModel>();
            _packageTestModeOption = config.PackageTestModeOption;


            Initialize(config);

            // Series picks the grid layout. 0x7000 gets a 219-unit row height; 0x7001 and all
            // other series get 395. Only series other than these two show the expand button.
            if ((int)_maskRom.Series == 0x7000)
            {
                ExpandBtnVisibility = Visibility.Collapsed;
                DataGridRowHeight = new GridLength(219);
            }
            else if ((int)_maskRom.Series == 0x7001)
            {
                ExpandBtnVisibility = Visibility.Collapsed;
                DataGridRowHeight = new GridLength(395);
            }
            else
            {
                ExpandBtnVisibility = Visibility.Visible;
                DataGridRowHeight = new GridLength(395);
            }
        }

        #endregion

        #region Override Method

        protected override void Load(string filePath)
        {
            // Defaults to the held mask ROM. A file path switches to a mask ROM body filled from
            // the file, and _maskRom itself is left untouched until Save.
            var maskRom = _maskRom;

            if (!string.IsNullOrEmpty(filePath))
            {
                // Four failures each throw ArgumentException with a service message, and each
                // happens before any row is cleared: a file that is not an NY7 configure file, a
                // chip family mismatch, a failed LoadFrom, or a result that is not an NY7MaskRom.
                var tempConfigureFile = ConfigureFileManager.Read(filePath).ConfigureFile as NY7ConfigureFile;
                if (tempConfigureFile == null)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }

                var tempMaskRom = MaskRomManager.GetBody(_maskRom.Id) as IMicronMaskRom;
                if (tempMaskRom.Family != tempConfigureFile.ChipFamily)
                {
                    throw new ArgumentException(string.Format(MessageService.GetMessageString("E0001"), MessageService.Replace("VALRATRA")));
                }

                if (!ConfigBlockConverter.LoadFrom(tempConfigureFile.Data, ref tempMaskRom, 0, null))
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }
                else
                {
                    maskRom = tempMaskRom as NY7MaskRom;
                    if (maskRom == null)
                    {
                        throw new ArgumentException(MessageService.GetMessageString("E0000"));
                    }

                    // Rows are cleared only here, after the file has passed every check.
                    // CreateIoModelGroup appends, so without this a reload would double the rows.
                    _ioModelGroup.Clear();
                }
            }

            // Rows are built before the IR carrier is read from the ROM. The IR status set during
            // row building therefore uses the carrier value the view model already held, and the
            // ChangeIrOptionEnableStatus call further down recomputes it.
            CreateIoModelGroup(maskRom);

            IrFrequencyVm.Freq500Visibility = Visibility.Visible;
            // A stored value of -1 falls back to Frequency1417.
            IrFrequencyVm.IrFrequency = (int)maskRom.IrFrequency == -1 ? IrFreq.Frequency1417 : maskRom.IrFrequency;

            // Fixed is shown as Close, so unless the user changes it, a Fixed setting is saved
            // back as Close.
            IrCarrierVm.IrCarrier = maskRom.IrCarry == IrCarry.Fixed ? IrCarry.Close : maskRom.IrCarry;
            IrCarrierVm.DefaultIrCarrier = IrCarry.Close;
            // The handler is assigned after IrCarrier is set. The status is then recomputed with
            // the loaded carrier, so the IR pin's Constant Sink lock reflects it. IsEnable keeps
            // whatever row building decided.
            IrCarrierVm.IrCarrierChanged = ChangeIrPinConstantSinkStatus;
            ChangeIrOptionEnableStatus(IrCarrierVm.IsEnable);

            PwmCurrentVm.PwmCurrent = ConvertUtility.GetPwmCurrentValue(maskRom.PwmCurrent);
            PwmCurrentVm.LargeText = "Ultra";
            // The PWM current and push-pull controls are shown only when the chip supports them,
            // but their values are loaded and saved either way.
            PwmCurrentVm.PwmCurrentVisibility = maskRom.Supports(HardwareFunction.PwmCurrent) ? Visibility.Visible : Visibility.Collapsed;

            // A value of -1 falls back to VddVoltage.Default, and for the pull-high resistor below
            // it falls back to Strong.
            VddVm.Vdd = (int)maskRom.VDD == -1 ? VddVoltage.Default : maskRom.VDD;

            PullHighResistorVm.WeakText = "Weak (1M)";
            PullHighResistorVm.StrongText = "Strong (100K)";
            PullHighResistorVm.PullHighResistor = (int)maskRom.PullHighR == -1 ? PullHighR.Strong : maskRom.PullHighR;
            PullHighResistorVm.DefaultPullHighR = PullHighR.Strong;

            SystemClockVm.LowClockText = "2 MHz";
            SystemClockVm.HighClockText = "4 MHz";
            SystemClockVm.SystemClock = ConvertUtility.GetSystemClockValue(maskRom.SystemClock, SystemClock.LowClock);


            // Example: gain P66 gives index 2, which selects "66%" in PushPullOptions.
            PushPullSelectedIndex = GetPushPullOutputVolume(maskRom.Gain);
            PushPullVisibility = maskRom.Supports(HardwareFunction.PushPull) ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void Save(string filePath)
        {
            // Chip-wide values are written first. The two view-model enums are mapped to their
            // Core counterparts: anything other than Large saves as Base, and anything other than
            // HighClock saves as LowClock.
            _maskRom.IrFrequency = IrFrequencyVm.IrFrequency;
            _maskRom.IrCarry = IrCarrierVm.IrCarrier;
            _maskRom.PwmCurrent = PwmCurrentVm.PwmCurrent == Common.ViewModel.PwmCurrent.Large ? Quaneno.Core.PwmCurrent.Large : Quaneno.Core.PwmCurrent.Base;
            _maskRom.VDD = VddVm.Vdd;
            _maskRom.PullHighR = PullHighResistorVm.PullHighResistor;
            _maskRom.SystemClock = SystemClockVm.SystemClock == Common.ViewModel.SysClock.HighClock ? Quaneno.Core.SystemClock.HighClock : Quaneno.Core.SystemClock.LowClock;

            SetPushPullOutputVolume();

            // Row i is paired with pin i, which relies on the rows having been built from pins in
            // this same order. Pins that are not NY7MicronPin are skipped.
            for (var i = 0; i < _maskRom.Pins.Count; i++)
            {
                var pin = _maskRom.Pins[i] as NY7MicronPin;
                if (pin == null)
                {
                    continue;
                }

                var ioModel = IoModelGroup[i];
                // Only the type, the two pull-high switches and the sink are written back. The
                // Is*, Reset and IR enable flags exist only on screen.
                pin.Type = ioModel.IoType;
                pin.PullHigh = ioModel.PullHighEnable ? OptionSwitch.Enable : OptionSwitch.Disable;
                pin.RegisterPH = ioModel.RegisterPullHighEnable ? OptionSwitch.Enable : OptionSwitch.Disable;
                SetSinkType(pin, ioModel.SinkType);
            }

            // The mask ROM is updated even without a path; a configure file is written only when a
            // path is given.
            if (!string.IsNullOrEmpty(filePath))
            {
                MaskOptionWindowManager.CreateConfigureFile(filePath, _maskRom);
            }
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Builds one row per VALRATRA pin. Rows alternate between the two background brushes, e.g.
        /// index 0, 2, 4 use the first brush.
        /// </summary>
        private void CreateIoModelGroup(NY7MaskRom maskRom)
        {
            var index = 0;
            foreach (MicronPin pin in maskRom.Pins)
            {
                var tempPin = pin as NY7MicronPin;
                if (tempPin == null)
                {
                    continue;
                }

                // The initializer sets IoType before IsPullHighEnable and
                // IsRegisterPullHighEnable, so both end up true whatever the type's rules set.
                // IrOutputStatusChange is still null at that point, so the IR status is pushed
                // explicitly below. A stored type of -1 becomes Input.
                var ioModel = new IoModel()
                    {
                        PinName = string.Format("{0}.{1}", ConvertUtility.GetPortString(tempPin.Port), tempPin.Feet),
                        IoType = (int)tempPin.Type == -1 ? MicronPinType.Input : tempPin.Type,
                        ResetVisibility = Visibility.Hidden,
                        IrVisibility = Visibility.Hidden,
                        BackgroundBrush = BackgroundBrushList[index % 2],
                        PullHighTypeChange = PullHighTypeChangedHandler,
                        IsPullHighEnable = true,
                        IsRegisterPullHighEnable = true
                    };

                if (tempPin.Supports(MicronPinFunction.Reset))
                {
                    ioModel.ResetVisibility = Visibility.Visible;
                }

                if (tempPin.Supports(MicronPinFunction.Ir))
                {
                    ioModel.IrVisibility = Visibility.Visible;
                    ioModel.IrOutputStatusChange = ChangeIrOptionEnableStatus;
                    // The IR options are enabled according to this row's mode. If more than one
                    // pin supports IR, the last such row decides.
                    ChangeIrOptionEnableStatus(ioModel.IoType == MicronPinType.Ir);
                }

                // PullHighTypeChange is already assigned, so turning RegisterPullHighEnable on
                // here calls the handler. The row is not yet in _ioModelGroup, though, so the
                // handler changes nothing; the explicit call after Add does the locking.
                ioModel.PullHighEnable = tempPin.PullHigh == OptionSwitch.Enable;
                ioModel.RegisterPullHighEnable = tempPin.RegisterPH == OptionSwitch.Enable;

                // If the pin has both Large and Constant sink enabled, the row shows Large.
                ioModel.SinkType = GetSinkType(tempPin.LargeSink, tempPin.ConstantSink);

                // A pin named as the package test input or output keeps its mode, but its Reset
                // and IR cells become unclickable.
                if (_packageTestModeOption != null && _packageTestModeOption.IsPackageTestModeEnable)
                {
                    if (_packageTestModeOption.PackageTestModeInputPin == ioModel.PinName || _packageTestModeOption.PackageTestModeOutputPin == ioModel.PinName)
                    {
                        ioModel.ResetEnable = false;
                        ioModel.IrEnable = false;
                    }
                }

                _ioModelGroup.Add(ioModel);
                // Passing "Normal" leaves the row as it is, while "Register" locks pull-high on.
                // Example: a pin stored with RegisterPH enabled ends with PullHighEnable true and
                // IsPullHighEnable false.
                PullHighTypeChangedHandler(ioModel.PinName, ioModel.RegisterPullHighEnable ? "Register" : "Normal");
                index++;
            }
        }

        /// <summary>
        /// Toggles the option behind the clicked cell. The header text chooses the option, some by
        /// exact match and some by substring, tested in the order below. Each branch returns
        /// without a change when its option is hidden or locked on this row.
        /// </summary>
        public override void OnCellChanged(System.Windows.Controls.DataGridCellInfo cellInfo)
        {
            var tempIoMode = cellInfo.Item as IoModel;
            if (tempIoMode == null)
            {
                return;
            }

            if (cellInfo.Column == null)
            {
                return;
            }

            // The Reset column toggles between Reset and Input; an IR pin therefore becomes
            // Reset.
            if (cellInfo.Column.Header.Equals("Reset") && tempIoMode.ResetEnable)
            {
                if (tempIoMode.ResetVisibility != Visibility.Visible)
                {
                    return;
                }

                // Switching through IoType reapplies that type's option locks and notifies the IR
                // status listener.
                tempIoMode.IoType = tempIoMode.IoType == MicronPinType.Reset
                                        ? MicronPinType.Input
                                        : MicronPinType.Reset;
            }
            else if (cellInfo.Column.Header.ToString().Contains("IR") && tempIoMode.IrEnable)
            {
                if (tempIoMode.IrVisibility != Visibility.Visible)
                {
                    return;
                }

                tempIoMode.IoType = tempIoMode.IoType == MicronPinType.Ir
                                        ? MicronPinType.Input
                                        : MicronPinType.Ir;
            }
            else if (cellInfo.Column.Header.Equals("Pull-High"))
            {
                if (!tempIoMode.IsPullHighEnable)
                {
                    return;
                }

                // Unchecking is blocked while register pull-high is on, because the handler keeps
                // IsPullHighEnable false in that state.
                tempIoMode.PullHighEnable = !tempIoMode.PullHighEnable;
            }
            else if (cellInfo.Column.Header.ToString().Contains("Register"))
            {
                if (!tempIoMode.IsRegisterPullHighEnable)
                {
                    return;
                }

                tempIoMode.RegisterPullHighEnable = !tempIoMode.RegisterPullHighEnable;
            }
            else if (cellInfo.Column.Header.Equals("Large Sink"))
            {
                if (!tempIoMode.LargeSinkEnable)
                {
                    return;
                }

                // Sink modes are exclusive. From Constant, a Large click switches straight to
                // Large, and clicking the active mode returns to Normal.
                tempIoMode.SinkType = tempIoMode.SinkType == SinkType.Large
                                           ? SinkType.Normal
                                           : SinkType.Large;
            }
            else if (cellInfo.Column.Header.ToString().Contains("Constant"))
            {
                if (!tempIoMode.ConstantSinkEnable)
                {
                    return;
                }

                tempIoMode.SinkType = tempIoMode.SinkType == SinkType.Constant
                                           ? SinkType.Normal
                                           : SinkType.Constant;
            }
        }

        /// <summary>
        /// Maps a gain to its PushPullOptions index. P100 and any gain not listed give 0.
        /// </summary>
        private int GetPushPullOutputVolume(PushPullGain gain)
        {
            if (gain == PushPullGain.P83)
            {
                return 1;
            }
            else if (gain == PushPullGain.P66)
            {
                return 2;
            }
            else if (gain == PushPullGain.P50)
            {
                return 3;
            }

            return 0;
        }

        /// <summary>
        /// The inverse of GetPushPullOutputVolume. Any index outside 1 to 3, including -1, saves
        /// P100.
        /// </summary>
        private void SetPushPullOutputVolume()
        {
            if (PushPullSelectedIndex == 1)
            {
                _maskRom.Gain = PushPullGain.P83;
            }
            else if (PushPullSelectedIndex == 2)
            {
                _maskRom.Gain = PushPullGain.P66;
            }
            else if (PushPullSelectedIndex == 3)
            {
                _maskRom.Gain = PushPullGain.P50;
            }
            else
            {
                _maskRom.Gain = PushPullGain.P100;
            }
        }

        /// <summary>
        /// Only "Register" reports have any effect, and every row with a matching name is updated.
        /// With register pull-high on, pull-high is forced checked and locked. With it off,
        /// pull-high becomes editable again but keeps its current value.
        /// </summary>
        private void PullHighTypeChangedHandler(string pinName, string type)
        {
            foreach (var model in _ioModelGroup)
            {
                if (model.PinName == pinName && type == "Register")
                {
                    if (model.RegisterPullHighEnable)
                    {
                        model.IsPullHighEnable = false;
                        model.PullHighEnable = true;
                    }
                    else
                    {
                        model.IsPullHighEnable = true;
                    }
                }
            }
        }

        /// <summary>
        /// Large takes priority, so Enable for both switches gives Large.
        /// </summary>
        private SinkType GetSinkType(OptionSwitch largeSinkEnable, OptionSwitch constantSinkEnable)
        {
            if (largeSinkEnable == OptionSwitch.Enable)
            {
                return SinkType.Large;
            }

            if (constantSinkEnable == OptionSwitch.Enable)
            {
                return SinkType.Constant;
            }

            return SinkType.Normal;
        }

        /// <summary>
        /// Writes the two switches so that at most one is enabled. A pin read with both Large and
        /// Constant enabled is saved as Large only.
        /// </summary>
        private void SetSinkType(NY7MicronPin pin, SinkType type)
        {
            if (type == SinkType.Large)
            {
                pin.LargeSink = OptionSwitch.Enable;
                pin.ConstantSink = OptionSwitch.Disable;
            }
            else if (type == SinkType.Constant)
            {
                pin.LargeSink = OptionSwitch.Disable;
                pin.ConstantSink = OptionSwitch.Enable;
            }
            else
            {
                pin.LargeSink = OptionSwitch.Disable;
                pin.ConstantSink = OptionSwitch.Disable;
            }
        }

        /// <summary>
        /// Called on IR row type changes and during Load. The IR carrier and frequency options are
        /// editable only while the reporting row is in IR mode, and the IR pin's Constant Sink lock
        /// is recomputed each time.
        /// </summary>
        private void ChangeIrOptionEnableStatus(bool isEnable)
        {
            IrCarrierVm.IsEnable = isEnable;
            IrFrequencyVm.IsEnable = isEnable;
            ChangeIrPinConstantSinkStatus();
        }

        /// <summary>
        /// Finds the first IR-capable pin in _maskRom and rebuilds its row name in the same
        /// port.feet format that CreateIoModelGroup uses. It locks that row's Constant Sink when
        /// the carrier option is enabled and set to Open; any other carrier, or a disabled option,
        /// unlocks it. It returns without a change when there is no IR pin or no matching row.
        /// </summary>
        private void ChangeIrPinConstantSinkStatus()
        {
            var irPinName = string.Empty;
            foreach (MicronPin pin in _maskRom.Pins)
            {
                if (!pin.Supports(MicronPinFunction.Ir))
                {
                    continue;
                }

                irPinName = string.Format("{0}.{1}", ConvertUtility.GetPortString(pin.Port), pin.Feet);
                break;
            }

            if (string.IsNullOrEmpty(irPinName))
            {
                return;
            }

            IoModel irIoModel = null;
            foreach (var ioModel in IoModelGroup)
            {
                if (ioModel.PinName == irPinName)
                {
                    irIoModel = ioModel;
                    break;
                }
            }

            if (irIoModel == null)
            {
                return;
            }

            if (IrCarrierVm.IsEnable && IrCarrierVm.IrCarrier == IrCarry.Open)
            {
                irIoModel.ConstantSinkEnable = false;
            }
            else
            {
                irIoModel.ConstantSinkEnable = true;
            }
        }

        #endregion
    }
}
