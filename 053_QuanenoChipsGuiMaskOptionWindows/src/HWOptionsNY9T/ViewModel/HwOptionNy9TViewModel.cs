/*
 * Edits the mask options of an NY9T chip ROM through several child view models and a per-pin grid,
 * then writes the choices back into the ROM. Load reads either the ROM given to the constructor or
 * a ROM parsed from a configuration file. It fills the touch, clock, VDD, LVR, base-timer and PWM
 * IO child view models and builds one IoModel row per pin. Edits come back through callbacks wired
 * in Load, per-row actions set in CreateIoModelGroup, and OnCellChanged for grid clicks. Save
 * copies all of this into the constructor's ROM and can also write a file; Ok saves in memory, may
 * warn, then calls OkAction.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Quaneno.Bin.Core.Options;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9T.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9T.ViewModel.UserControls;
using Quaneno.Chips.Gui.Service;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Util;
using PwmIoFrameRate = Quaneno.Core.PwmIoFrameRate;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9T.ViewModel
{
    /// <summary>
    /// Overrides the base Load, Save, Ok and OnCellChanged hooks; most per-chip differences are
    /// decided by comparing the ROM id.
    /// </summary>
    public class HwOptionNy9TViewModel : AbstractHwOptionViewModel
    {
        /// <summary>
        /// Holds the constructor's ROM cast to NY9TMaskRom; Save always writes here, even after
        /// Load has read a different ROM from a file.
        /// </summary>
        private readonly NY9TMaskRom _maskRom;
        private readonly LvrViewModel _lvrVm = new LvrViewModel();
        private readonly TouchOptionViewModel _touchOptionVm = new TouchOptionViewModel();
        private readonly SystemClockOptionViewModel _systemClockVm = new SystemClockOptionViewModel();
        private readonly VddOptionViewModel _vddVm = new VddOptionViewModel();
        private readonly BaseTimerViewModel _baseTimer1Vm = new BaseTimerViewModel();
        private readonly BaseTimerViewModel _baseTimer2Vm = new BaseTimerViewModel();
        private readonly PwmIoFrameRateViewModel _pwmIoFrameRateVm = new PwmIoFrameRateViewModel();

        /// <summary>
        /// Each label pairs a frame count with a millisecond value that equals the sample time
        /// computed in GetDetailTimeValue. For example, Low frame rate with sample time One gives
        /// 16 / 2 = 8, which matches "8 (8 ms)".
        /// </summary>
        private const string Sample1MsHigh = "16 (16 ms)";
        private const string Sample1MsLow = "8 (8 ms)";
        private const string Sample2MsHigh = "16 (32 ms)";
        private const string Sample2MsLow = "8 (16 ms)";
        private const string SystemClockHigh = "400 KHz";
        private const string SystemClockLow = "200 KHz";

        private const string BaseTime1Header = "Base Time 1";
        private const string BaseTime2Header = "Base Time 2";

        private const string BaseTime1Short = "1 ms";
        private const string BaseTime1Long = "4 ms";
        private const string BaseTime2Short = "0.5 s";
        private const string BaseTime2Long = "4 s";

        /// <summary>
        /// Filled by UpdateDetailTime: the first placeholder is the debounce time and the second is
        /// the detect time, both in milliseconds.
        /// </summary>
        private const string DetailTimeString = "Debounce time is {0}ms, detect time is {1}ms";

        private const string PwmFrameRate128Hz = "128 Hz";
        private const string PwmFrameRate4KHz = "4 KHz";
        private const string PwmFrameRate66KHz = "66 KHz";

        /// <summary>
        /// PwmIoFrameRateChanged uses this row index: rows from here to the end of the grid gain or
        /// lose PWM according to the PWM IO frame rate.
        /// </summary>
        private const int Pe3Index = 19;

        private Visibility _newOptionsVisibility;
        private Visibility _constDriveVisibility;

        /// <summary>
        /// One row per NY9TMicronPin, kept in pin order; Save and UpdateTouchState rely on that
        /// order to pair row i with _maskRom.Pins[i].
        /// </summary>
        private readonly ObservableCollection<IoModel> _ioModelGroup;

        public LvrViewModel LvrVm => _lvrVm;
        public TouchOptionViewModel TouchOptionVm => _touchOptionVm;
        public SystemClockOptionViewModel SystemClockVm => _systemClockVm;
        public VddOptionViewModel VddVm => _vddVm;
        public BaseTimerViewModel BaseTimer1Vm => _baseTimer1Vm;
        public BaseTimerViewModel BaseTimer2Vm => _baseTimer2Vm;
        public PwmIoFrameRateViewModel PwmIoFrameRateVm => _pwmIoFrameRateVm;

        public Visibility NewOptionsVisibility
        {
            get => _newOptionsVisibility;
            set
            {
                // PropertyChanged is raised only when the value actually changes, so assigning the
                // same value again in Load does not notify the view.
                if (value == _newOptionsVisibility) return;
                _newOptionsVisibility = value;
                RaisePropertyChanged("NewOptionsVisibility");
            }
        }

        /// <summary>
        /// 恒流驱动可视化
        /// </summary>
        public Visibility ConstDriveVisibility
        {
            get => _constDriveVisibility;
            set
            {
                if (_constDriveVisibility == value) return;
                _constDriveVisibility = value;
                RaisePropertyChanged("ConstDriveVisibility");
            }
        }

        public ObservableCollection<IoModel> IoModelGroup => _ioModelGroup;

        /// <summary>
        /// The ROM passed in must be an NY9TMaskRom. Otherwise the cast yields null and the Id
        /// check below throws a NullReferenceException.
        /// </summary>
        public HwOptionNy9TViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config) : base(maskRom, config)
        {
            _maskRom = maskRom as NY9TMaskRom;
            // Both fields are assigned before Initialize(config) runs; Load, CreateIoModelGroup
            // and Save all read them.
            _ioModelGroup = new ObservableCollection<IoModel>();

            Initialize(config);
            // Three layout cases chosen by ROM id: the PC_01 chip gets the shortest grid, PD_01
            // and PF_01 a middle height, and every other id a tall grid with the expand button
            // visible.
            if (_maskRom.Id == MaskRomId.CDNP83CX11TH_I_PC_01)
            {
                ExpandBtnVisibility = Visibility.Collapsed;
                DataGridRowHeight = new GridLength(149);
            }
            else if (_maskRom.Id == MaskRomId.CDNP81CX11TH_I_PD_01 || _maskRom.Id == MaskRomId.CDNP84CX11TH_I_PF_01)
            {
                ExpandBtnVisibility = Visibility.Collapsed;
                DataGridRowHeight = new GridLength(255);
            }
            else
            {
                ExpandBtnVisibility = Visibility.Visible;
                DataGridRowHeight = new GridLength(386);
            }
        }

        protected override void Load(string filePath)
        {
            // Starts from the constructor's ROM. A file path replaces this local with a freshly
            // loaded ROM that only feeds the view models below; its values reach _maskRom only
            // when Save runs.
            var maskRom = _maskRom;
            if (!string.IsNullOrEmpty(filePath))
            {
                var deviceBack = ConfigureFileManager.Read(filePath);
                // A file that does not parse as an NY9T configuration file is rejected with the
                // generic E0000 message.
                var configureData = deviceBack.ConfigureFile as NY9TConfigureFile;

                if (configureData == null)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }

                // Fetches a ROM body for the same id to load the file's data into; the file must
                // belong to the same chip family, or E0001 is raised.
                IMicronMaskRom mr = (IMicronMaskRom)MaskRomManager.GetBody(_maskRom.Id);
                if (mr.Family != configureData.ChipFamily)
                {
                    throw new ArgumentException(string.Format(MessageService.GetMessageString("E0001"), MessageService.Replace("NY9T")));
                }

                // Loading the configuration block into mr can fail, and so can casting mr to an
                // NY9T ROM; both raise E0000.
                if (!ConfigBlockConverter.LoadFrom(configureData.Data, ref mr, 0, null))
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }

                maskRom = mr as NY9TMaskRom;
                if (maskRom == null)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }

                // backsink
                var maskOptionInfo = configureData.ConfigBlockInfo;
                // OutputSinkType maps pin types to sink currents. A pin is marked as a normal sink
                // only when its entry is Fixed_100_Sink. Pins with no entry keep their existing
                // IsNormalSink.
                var output = maskOptionInfo.OutputSinkType;
                if (output != null && output.Count > 0)
                {
                    foreach (var p in maskRom.Pins)
                    {
                        var pin = p as NY9TMicronPin;
                        if (pin == null) continue;
                        // Turns the pin's port and number into the PinType key of the sink map;
                        // for example PortA pin 3 becomes "PA3".
                        var ct = GetPinType(pin.Port, pin.Feet);
                        SinkCurrentType sinkCurrent = SinkCurrentType.Medium_Sink;
                        if (!output.TryGetValue(ct, out sinkCurrent)) continue;
                        pin.IsNormalSink = sinkCurrent == SinkCurrentType.Fixed_100_Sink;
                    }
                }
                // Rows are cleared only on the file path. With no path, CreateIoModelGroup appends
                // to the collection, so that path expects it to be empty.
                _ioModelGroup.Clear();
            }
            CreateIoModelGroup(maskRom);

            // The callbacks are attached before the values below are assigned. OnSampleTimeChanged
            // is also called directly after touch setup, so the frame-rate labels match the loaded
            // sample time.
            TouchOptionVm.SampleTimeChangedAction = OnSampleTimeChanged;
            TouchOptionVm.DetailTimeChangedAction = UpdateDetailTime;
            TouchOptionVm.WakeupKeyChangedAction = WakeupKeyChanged;

            // Only a ScanDuty of exactly 1 maps to sample time One; any other value shows as Two,
            // and Save writes it back as 2.
            TouchOptionVm.SampleTime = maskRom.ScanDuty == 1 ? TouchSampelTime.One : TouchSampelTime.Two;
            // The PA_01 chip always shows the High frame rate, and its frame-rate choice is
            // disabled.
            TouchOptionVm.FrameRate = maskRom.Id == MaskRomId.CDNP01CX11TH_P_PA_01 ? TouchFrameRate.High : maskRom.FrameRate;
            TouchOptionVm.FrameRateEnable = maskRom.Id != MaskRomId.CDNP01CX11TH_P_PA_01;
            TouchOptionVm.SupportDebounceChoice = maskRom.Id != MaskRomId.CDNP83CX11TH_I_PC_01;
            TouchOptionVm.DebounceTime = GetDebounceTime(maskRom);
            TouchOptionVm.DefaultTime = maskRom.Id == MaskRomId.CDNP83CX11TH_I_PC_01 || maskRom.Id == MaskRomId.CDNP82CX11TH_I_PE_01 ? TouchDebounce.Frame1 : TouchDebounce.Frame6;
            TouchOptionVm.IsSlowGreenModeEnable = maskRom.SlowGreenMode;
            // This relies on the order of the MaskRomId enum: slow green mode is offered only for
            // ids that come after PD_01.
            TouchOptionVm.SlowGreenModeStatus = maskRom.Id > MaskRomId.CDNP81CX11TH_I_PD_01;
            TouchOptionVm.Detection = maskRom.ScanMode;
            TouchOptionVm.WakeupKey = maskRom.WakeUpMode;
            TouchOptionVm.TouchHysteresisEnable = maskRom.TouchHysteresisEnable;
            TouchOptionVm.TouchHysteresisMode = maskRom.TouchHysteresisMode;
            TouchOptionVm.HysteresisVisibility = maskRom.Id == MaskRomId.CDNP81CX11TH_I_PD_01 ? Visibility.Collapsed : Visibility.Visible;
            // When a T9X file option is present, the sensitivity type and no-scan option come from
            // it and are locked. Otherwise they come from the ROM and can be edited.
            if (Config.T9XFileOption == null)
            {
                TouchOptionVm.SensitivityType = maskRom.PalType;
                TouchOptionVm.SensitivityTypeEnable = true;
                TouchOptionVm.TpNoScanOption = maskRom.TpNoScanOption;
                TouchOptionVm.TpNoScanEnable = true;
            }
            else
            {
                TouchOptionVm.SensitivityType = Config.T9XFileOption.SensitivityType;
                TouchOptionVm.SensitivityTypeEnable = false;
                TouchOptionVm.TpNoScanOption = Config.T9XFileOption.TpNoScanOption;
                TouchOptionVm.TpNoScanEnable = false;
            }
            OnSampleTimeChanged();

            VddVm.Vdd = maskRom.VDD;

            // Only Clock_200Khz shows as the low clock; any other stored clock shows as high, and
            // Save writes it back as Clock_400Khz.
            SystemClockVm.SystemClock = maskRom.Clock == SystemClock.Clock_200Khz ? SysClock.LowClock : SysClock.HighClock;
            SystemClockVm.HighClockText = SystemClockHigh;
            SystemClockVm.LowClockText = SystemClockLow;

            LvrVm.IsLvrEnable = maskRom.LVR;

            BaseTimer1Vm.BaseTimeHeaderText = BaseTime1Header;
            BaseTimer1Vm.BaseTimeShortText = BaseTime1Short;
            BaseTimer1Vm.BaseTimeLongText = BaseTime1Long;
            // TimeBase_0_25ms selects the first choice and any other value the second; Save maps
            // the second choice back to TimeBase_1ms. Base time 2 works the same way, with
            // TimeBase_0_08s and TimeBase_1s.
            BaseTimer1Vm.BaseTimerSelection = maskRom.BaseTime1 == TimeBase.TimeBase_0_25ms ? BaseTimer.BaseTimer0 : BaseTimer.BaseTimer1;

            BaseTimer2Vm.BaseTimeHeaderText = BaseTime2Header;
            BaseTimer2Vm.BaseTimeShortText = BaseTime2Short;
            BaseTimer2Vm.BaseTimeLongText = BaseTime2Long;
            BaseTimer2Vm.BaseTimerSelection = maskRom.BaseTime2 == TimeBase.TimeBase_0_08s ? BaseTimer.BaseTimer0 : BaseTimer.BaseTimer1;

            // The change callback is wired before the initial frame rate is assigned, so the rows
            // from Pe3Index onward can follow it.
            PwmIoFrameRateVm.PwmIoFrameRateChangeAction = PwmIoFrameRateChanged;
            PwmIoFrameRateVm.PwmIoFrameRate = GetHighLowFrameRate(maskRom.Id, maskRom.PwmIoFrameRate);
            PwmIoFrameRateVm.PwmIoFrameRateVisibility = maskRom.Id == MaskRomId.CDNP81CX11TH_I_PD_01 ? Visibility.Collapsed : Visibility.Visible;
            // The PC_01 chip's two PWM IO choices are 4 KHz and 66 KHz; every other chip offers
            // 128 Hz and 4 KHz. These match the mappings in GetPwmIoFrameRate and
            // GetHighLowFrameRate.
            PwmIoFrameRateVm.LowFrameRateText = maskRom.Id == MaskRomId.CDNP83CX11TH_I_PC_01 ? PwmFrameRate4KHz : PwmFrameRate128Hz;
            PwmIoFrameRateVm.HighFrameRateText = maskRom.Id == MaskRomId.CDNP83CX11TH_I_PC_01 ? PwmFrameRate66KHz : PwmFrameRate4KHz;

            NewOptionsVisibility = maskRom.Id == MaskRomId.CDNP81CX11TH_I_PD_01 ? Visibility.Collapsed : Visibility.Visible;
            // Constant-drive columns are shown only for the PC_01, PE_01 and PF_01 chips, which
            // are the same chips that CreateIoModelGroup and SetPeDrive treat as having PE
            // constant drive.
            ConstDriveVisibility = maskRom.Id == MaskRomId.CDNP83CX11TH_I_PC_01 || maskRom.Id == MaskRomId.CDNP82CX11TH_I_PE_01
                || maskRom.Id == MaskRomId.CDNP84CX11TH_I_PF_01 ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void Save(string filePath)
        {
            _maskRom.ScanDuty = TouchOptionVm.SampleTime == TouchSampelTime.One ? 1 : 2;
            _maskRom.FrameRate = TouchOptionVm.FrameRate;
            _maskRom.SlowGreenMode = TouchOptionVm.IsSlowGreenModeEnable;
            _maskRom.ScanMode = TouchOptionVm.Detection;
            _maskRom.WakeUpMode = TouchOptionVm.WakeupKey;
            _maskRom.PalType = TouchOptionVm.SensitivityType;
            _maskRom.TpNoScanOption = TouchOptionVm.TpNoScanOption;
            _maskRom.TouchHysteresisEnable = TouchOptionVm.TouchHysteresisEnable;
            _maskRom.TouchHysteresisMode = TouchOptionVm.TouchHysteresisMode;
            // Turns the debounce choice back into a frame count of 1, 2, 4 or 6 and stores it as
            // FrameSize.
            SetDebounceTime(TouchOptionVm.DebounceTime);

            _maskRom.VDD = VddVm.Vdd;
            _maskRom.Clock = SystemClockVm.SystemClock == SysClock.HighClock ? SystemClock.Clock_400Khz : SystemClock.Clock_200Khz;
            _maskRom.LVR = OptionSwitch.Enable;
            _maskRom.BaseTime1 = BaseTimer1Vm.BaseTimerSelection == BaseTimer.BaseTimer0 ? TimeBase.TimeBase_0_25ms : TimeBase.TimeBase_1ms;
            _maskRom.BaseTime2 = BaseTimer2Vm.BaseTimerSelection == BaseTimer.BaseTimer0 ? TimeBase.TimeBase_0_08s : TimeBase.TimeBase_1s;
            _maskRom.PwmIoFrameRate = GetPwmIoFrameRate(_maskRom.Id, PwmIoFrameRateVm.PwmIoFrameRate);

            // Row i is written to _maskRom.Pins[i]. This pairing matches only while every pin is
            // an NY9TMicronPin, because CreateIoModelGroup creates no rows for other pins.
            for (var i = 0; i < _ioModelGroup.Count; i++)
            {
                var pin = _maskRom.Pins[i] as NY9TMicronPin;
                if (pin == null) continue;
                var model = _ioModelGroup[i];

                pin.PinType = model.IoType;
                pin.InputType = model.PullLowResistor;
                pin.OutputMode = model.OutputMode;
                pin.ConnectType = model.PwmOutputType;
                // SetPeDrive must run after ConnectType is assigned above, because an enabled
                // constant drive overrides ConnectType with Model2.
                SetOutputType(pin, model);
                SetPeDrive(pin, model);
            }

            // An empty path updates only the in-memory ROM; Ok relies on this.
            if (!string.IsNullOrEmpty(filePath))
            {
                MaskOptionWindowManager.CreateConfigureFile(filePath, _maskRom);
            }
        }

        protected override void Ok()
        {
            // Saves first so that _maskRom matches the dialog before the warning checks and
            // OkAction run.
            Save(string.Empty);
            // The two checks are chained with else-if. When debounce is Frame6 and slow green mode
            // is on, the stop-wakeup check is skipped, even on a chip that gets no W0001 warning.
            // The warnings do not stop OkAction.
            if (TouchOptionVm.DebounceTime == TouchDebounce.Frame6 && TouchOptionVm.IsSlowGreenModeEnable == OptionSwitch.Enable)
            {
                if (_maskRom.Id == MaskRomId.CDNP01CX11TH_P_PA_01)
                {
                    MessageService.ShowWarning(MessageService.GetMessageString("W0001"), MessageService.GetMessageString("M0002"));
                }
            }
            else if (TouchOptionVm.DebounceTime == TouchDebounce.Frame6 && TouchOptionVm.WakeupKey == TouchWakeUpMode.StopWakeup)
            {
                if (_maskRom.Id == MaskRomId.CDNP01CX11TH_P_PA_01 || _maskRom.Id == MaskRomId.CDNP81CX11TH_I_PD_01)
                {
                    MessageService.ShowWarning(MessageService.GetMessageString("W0002"), MessageService.GetMessageString("M0002"));
                }
            }
            OkAction();
        }

        /// <summary>
        /// 创建IO模式数据源
        /// </summary>
        /// <param name="maskRom">Rom</param>
        private void CreateIoModelGroup(NY9TMaskRom maskRom)
        {
            // Counts only NY9T pins, so the row backgrounds from BackgroundBrushList alternate by
            // row rather than by pin position.
            var index = 0;
            foreach (var micronPin in maskRom.Pins)
            {
                var pin = micronPin as NY9TMicronPin;
                if (pin != null)
                {
                    // Pin names have the form "PA.0". Touch-capable pins hide the drive and sink
                    // columns. Columns a pin does not support are Hidden rather than Collapsed.
                    var ioModel = new IoModel
                    {
                        PinName = $"{ConvertUtility.GetPortString(pin.Port)}.{pin.Feet}",
                        OutputMode = pin.OutputMode,
                        PullLowResistor = pin.InputType,
                        PwmOutputType = pin.ConnectType,
                        ResetVisibility = pin.Supports(MicronPinFunction.Reset) ? Visibility.Visible : Visibility.Hidden,
                        PwmVisibility = pin.Supports(MicronPinFunction.OutPut) ? Visibility.Visible : Visibility.Hidden,
                        TouchVisibility = pin.Supports(MicronPinFunction.Touch) ? Visibility.Visible : Visibility.Hidden,
                        DriveVisibility = pin.Supports(MicronPinFunction.Touch) ? Visibility.Hidden : Visibility.Visible,
                        ConstDriveVisibility = Visibility.Hidden,
                        SinkVisibility = pin.Supports(MicronPinFunction.Touch) ? Visibility.Hidden : Visibility.Visible,
                        SinkCurrentText = GetSinkCurrentText(pin),
                        NeedUpdateTouchState = true,
                        UpdateTouchStateAction = UpdateTouchState,
                        PwmIoChanged = Ny9T001APwmIoChanged,
                        BackgroundBrush = BackgroundBrushList[index % 2]
                    };

                    // A normal-sink pin still stored as Sink0_Sink4_50pct is shown as the plain
                    // Sink0_Sink3 sink type.
                    if (pin.IsNormalSink && pin.OutputType == MicronPinOutputType.Sink0_Sink4_50pct)
                        ioModel.SinkType = MicronPinOutputType.Sink0_Sink3;
                    else
                        ioModel.SinkType = pin.OutputType;

                    ioModel.IoType = pin.PinType;
                    // On the PC_01 chip, PA.0 is forced to touch and locked; OnCellChanged refuses
                    // to toggle its Touch cell.
                    if (maskRom.Id == MaskRomId.CDNP83CX11TH_I_PC_01 && ioModel.PinName == "PA.0")
                    {
                        ioModel.IoType = MicronPinType.Touch;
                        ioModel.TouchEnabled = false;
                    }
                    else
                    {
                        ioModel.TouchEnabled = true;
                    }

                    //PE 恒流驱动
                    if ((maskRom.Id == MaskRomId.CDNP83CX11TH_I_PC_01 && ioModel.PinName.Contains("PE.1"))
                        || (maskRom.Id == MaskRomId.CDNP83CX11TH_I_PC_01 && ioModel.PinName.Contains("PE.2"))
                        || (maskRom.Id == MaskRomId.CDNP82CX11TH_I_PE_01 && ioModel.PinName == "PE.2")
                        || (maskRom.Id == MaskRomId.CDNP84CX11TH_I_PF_01 && ioModel.PinName.Contains("PE.1"))
                        || (maskRom.Id == MaskRomId.CDNP84CX11TH_I_PF_01 && ioModel.PinName.Contains("PE.2"))
                        || (maskRom.Id == MaskRomId.CDNP84CX11TH_I_PF_01 && ioModel.PinName.Contains("PE.3")))
                    {
                        try
                        {
                            ioModel.ConstDriveVisibility = Visibility.Visible;
                            // The number after "PE." indexes IsPexConstDrive. A name that does not
                            // parse, a null array or an index out of range all fall to the catch,
                            // which leaves constant drive off.
                            var n = Convert.ToInt32(ioModel.PinName.Replace("PE.", ""));
                            ioModel.IsConstDrive = maskRom.IsPexConstDrive[n];
                        }
                        catch
                        {
                            ioModel.IsConstDrive = false;
                        }
                    }
                    else
                    {
                        ioModel.IsConstDrive = false;
                    }
                    _ioModelGroup.Add(ioModel);
                    index++;
                }
            }
        }

        /// <summary>
        /// 改变CELL的值
        /// </summary>
        /// <param name="cellInfo"></param>
        public override void OnCellChanged(System.Windows.Controls.DataGridCellInfo cellInfo)
        {
            var model = cellInfo.Item as IoModel;
            if (model == null) return;
            if (cellInfo.Column == null) return;
            // Each header string selects a column. Exact "Drive" must be tested before
            // Contains("Drive"), or the plain drive column would toggle constant drive.
            var header = cellInfo.Column.Header.ToString();
            if (header.Equals("Touch"))
            {
                if (model.TouchVisibility != Visibility.Visible || !model.TouchEnabled) return;
                // Touch, PWM and Reset each toggle between their own type and Input. For example,
                // clicking PWM on a Touch pin makes it OutPut, and clicking PWM again makes it
                // Input.
                model.IoType = model.IoType == MicronPinType.Touch ? MicronPinType.Input : MicronPinType.Touch;
            }
            else if (header.Equals("PWM"))
            {
                if (model.PwmVisibility != Visibility.Visible) return;
                model.IoType = model.IoType == MicronPinType.OutPut ? MicronPinType.Input : MicronPinType.OutPut;
            }
            else if (header.Equals("Reset"))
            {
                if (model.ResetVisibility != Visibility.Visible) return;
                model.IoType = model.IoType == MicronPinType.Reset ? MicronPinType.Input : MicronPinType.Reset;
            }
            else if (header.Contains("Pull-Low"))
            {
                if (!model.IsInputMode) return;
                // The Weak column toggles between 500K and 1M, and the other pull-low column
                // between 100K and 1M. A pin at 100K clicked in the Weak column goes to 500K.
                if (header.Contains("Weak"))
                    model.PullLowResistor = model.PullLowResistor == MicronPinInputType.Resist500K ? MicronPinInputType.Resist1M : MicronPinInputType.Resist500K;
                else
                    model.PullLowResistor = model.PullLowResistor == MicronPinInputType.Resist100K ? MicronPinInputType.Resist1M : MicronPinInputType.Resist100K;
            }
            else if (header.Equals("CMOS"))
            {
                if (!model.IsOutputMode) return;
                model.OutputMode = MicronPinOutputMode.CMOS;
            }
            else if (header.Equals("Open Drain"))
            {
                if (!model.IsOutputMode) return;
                model.OutputMode = MicronPinOutputMode.OpenDrain;
            }
            else if (header.Equals("Drive"))
            {
                if (!model.SinkOrDrive || model.DriveVisibility != Visibility.Visible) return;
                model.PwmOutputType = model.PwmOutputType == PinConnectType.Model2 ? PinConnectType.Model1 : PinConnectType.Model2;
            }
            else if (header.Contains("Drive"))   //恒流驱动
            {
                if (!model.SinkOrDrive || model.ConstDriveVisibility != Visibility.Visible) return;
                model.IsConstDrive = !model.IsConstDrive;
            }
            else if (header.Equals("Large Sink"))
            {
                if (!model.IsSupportSink || model.SinkVisibility != Visibility.Visible) return;
                // Large Sink and Constant Sink each switch between their own sink type and
                // Sink0_Sink3. Clicking one column while the other is active replaces it, so at
                // most one is active.
                model.SinkType = model.SinkType == MicronPinOutputType.IOGroup_Sink1 ? MicronPinOutputType.Sink0_Sink3 : MicronPinOutputType.IOGroup_Sink1;
            }
            else if (header.Equals("Constant Sink"))
            {
                if (!model.IsSupportSink || model.SinkVisibility != Visibility.Visible) return;
                model.SinkType = model.SinkType == MicronPinOutputType.Sink0_Sink4_Top ? MicronPinOutputType.Sink0_Sink3 : MicronPinOutputType.Sink0_Sink4_Top;
            }
        }

        /// <summary>
        /// 获取去抖动时间配置
        /// </summary>
        /// <param name="maskRom">ROM芯片</param>
        private TouchDebounce GetDebounceTime(NY9TMaskRom maskRom)
        {
            // The PC_01 chip always uses one frame, and PE_01 does too at the High frame rate.
            // Otherwise FrameSize 2, 4 or 6 picks that debounce, and any other size, such as 3,
            // falls back to Frame1, which SetDebounceTime stores as 1.
            if (maskRom.Id == MaskRomId.CDNP83CX11TH_I_PC_01)
            {
                return TouchDebounce.Frame1;
            }
            if (maskRom.Id == MaskRomId.CDNP82CX11TH_I_PE_01 && maskRom.FrameRate == TouchFrameRate.High)
            {
                return TouchDebounce.Frame1;
            }
            switch (maskRom.FrameSize)
            {
                case 2:
                    return TouchDebounce.Frame2;
                case 4:
                    return TouchDebounce.Frame4;
                case 6:
                    return TouchDebounce.Frame6;
                default:
                    return TouchDebounce.Frame1;
            }
        }

        /// <summary>
        /// 设置去抖动
        /// </summary>
        /// <param name="debounce"></param>
        private void SetDebounceTime(TouchDebounce debounce)
        {
            switch (debounce)
            {
                case TouchDebounce.Frame2:
                    _maskRom.FrameSize = 2;
                    break;
                case TouchDebounce.Frame4:
                    _maskRom.FrameSize = 4;
                    break;
                case TouchDebounce.Frame6:
                    _maskRom.FrameSize = 6;
                    break;
                default:
                    _maskRom.FrameSize = 1;
                    break;
            }
        }

        /// <summary>
        /// 获取去抖动时间的值
        /// </summary>
        private int ConvertTouchDebounceToInt(TouchDebounce debounce)
        {
            // Gives the same frame counts as SetDebounceTime; GetDetailTimeValue multiplies this
            // count by the sample time.
            switch (debounce)
            {
                case TouchDebounce.Frame2:
                    return 2;
                case TouchDebounce.Frame4:
                    return 4;
                case TouchDebounce.Frame6:
                    return 6;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// 获取显示灌电流的内容
        /// </summary>
        /// <param name="pin">芯片引脚</param>
        private string GetSinkCurrentText(NY9TMicronPin pin)
        {
            // A pin in Model2 (drive) shows no percentage. That empty text later sends
            // SetOutputType to its Sink0_Sink3 fallback.
            if (pin.ConnectType == PinConnectType.Model2) return String.Empty;
            if (pin.OutputType == MicronPinOutputType.Sink0_Sink4_50pct ||
                pin.OutputType == MicronPinOutputType.Sink0_Sink4_50pct_Sink1_50pct)
                return "33%";
            if (pin.OutputType == MicronPinOutputType.Sink0_Sink4_Top_50pct ||
                pin.OutputType == MicronPinOutputType.Sink0_Sink4_Top_50pct_Sink1_50pct)
                return "50%";
            if (pin.OutputType == MicronPinOutputType.Sink0_Sink4_Top_75pct ||
                pin.OutputType == MicronPinOutputType.Sink0_Sink4_Top_75pct_Sink1_75pct)
                return "83%";
            if (pin.OutputType == MicronPinOutputType.IOGroup_Sink1 ||
                pin.OutputType == MicronPinOutputType.Sink0_Sink4_Top)
                return "100%";
            return String.Empty;
        }

        /// <summary>
        /// 设置灌电流
        /// </summary>
        /// <param name="pin">pin</param>
        /// <param name="model">model</param>
        private void SetOutputType(NY9TMicronPin pin, IoModel model)
        {
            // Cleared first so that only the fallback branch marks the pin as a normal sink.
            pin.IsNormalSink = false;
            // Rebuilds the stored output type from the row's sink type and its percentage text.
            // For example, Sink0_Sink4_Top with "50%" gives Sink0_Sink4_Top_50pct_Sink1_50pct. Any
            // pairing not listed, including an empty text, gives Sink0_Sink3 as a normal sink.
            if (model.SinkType == MicronPinOutputType.IOGroup_Sink1 && model.SinkCurrentText == "100%")
            {
                pin.OutputType = MicronPinOutputType.IOGroup_Sink1;
            }
            else if (model.SinkType == MicronPinOutputType.IOGroup_Sink1 && model.SinkCurrentText == "83%")
            {
                pin.OutputType = MicronPinOutputType.Sink0_Sink4_Top_75pct;
            }
            else if (model.SinkType == MicronPinOutputType.IOGroup_Sink1 && model.SinkCurrentText == "50%")
            {
                pin.OutputType = MicronPinOutputType.Sink0_Sink4_Top_50pct;
            }
            else if (model.SinkType == MicronPinOutputType.IOGroup_Sink1 && model.SinkCurrentText == "33%")
            {
                pin.OutputType = MicronPinOutputType.Sink0_Sink4_50pct;
            }
            else if (model.SinkType == MicronPinOutputType.Sink0_Sink4_Top && model.SinkCurrentText == "100%")
            {
                pin.OutputType = MicronPinOutputType.Sink0_Sink4_Top;
            }
            else if (model.SinkType == MicronPinOutputType.Sink0_Sink4_Top && model.SinkCurrentText == "83%")
            {
                pin.OutputType = MicronPinOutputType.Sink0_Sink4_Top_75pct_Sink1_75pct;
            }
            else if (model.SinkType == MicronPinOutputType.Sink0_Sink4_Top && model.SinkCurrentText == "50%")
            {
                pin.OutputType = MicronPinOutputType.Sink0_Sink4_Top_50pct_Sink1_50pct;
            }
            else if (model.SinkType == MicronPinOutputType.Sink0_Sink4_Top && model.SinkCurrentText == "33%")
            {
                pin.OutputType = MicronPinOutputType.Sink0_Sink4_50pct_Sink1_50pct;
            }
            else
            {
                pin.OutputType = MicronPinOutputType.Sink0_Sink3;
                pin.IsNormalSink = true;
            }
        }

        private void SetPeDrive(NY9TMicronPin pin, IoModel model)
        {
            // A missing array is created with four entries, all false, before any PE index is
            // written.
            if (_maskRom.IsPexConstDrive == null)
            {
                _maskRom.IsPexConstDrive = new bool[] { false, false, false, false };
                for (var j = 0; j < 4; j++)
                {
                    _maskRom.IsPexConstDrive[j] = false;
                }
            }
            // On PC_01 and PF_01 every PE row is considered, but on PE_01 only names that contain
            // "PE.2". Names whose number is past the four entries throw, and the catch drops them
            // without a change.
            if ((model.PinName.Contains("PE") && _maskRom.Id == MaskRomId.CDNP83CX11TH_I_PC_01)
                || (model.PinName.Contains("PE") && _maskRom.Id == MaskRomId.CDNP84CX11TH_I_PF_01)
                || (model.PinName.Contains("PE.2") && _maskRom.Id == MaskRomId.CDNP82CX11TH_I_PE_01))
            {
                try
                {
                    var n = Convert.ToInt32(model.PinName.Replace("PE.", ""));
                    _maskRom.IsPexConstDrive[n] = model.IsConstDrive;
                    // Enabling constant drive forces the pin into Model2; disabling it leaves
                    // ConnectType as the row set it.
                    if (model.IsConstDrive)
                    {
                        pin.ConnectType = PinConnectType.Model2;
                    }
                }
                catch
                {
                    //ignored
                }
            }
        }

        /// <summary>
        /// Sample time改变的响应函数
        /// </summary>
        private void OnSampleTimeChanged()
        {
            TouchOptionVm.FrameRateLowText = TouchOptionVm.SampleTime == TouchSampelTime.One ? Sample1MsLow : Sample2MsLow;
            TouchOptionVm.FrameRateHighText = TouchOptionVm.SampleTime == TouchSampelTime.One ? Sample1MsHigh : Sample2MsHigh;
        }

        /// <summary>
        /// 更新表格内容
        /// </summary>
        /// <param name="pinName">有误IO</param>
        private void UpdateTouchState(string pinName, bool touchState)
        {
            // If no row has that name, index stays -1. A touch-on request then changes nothing,
            // and a touch-off request starts from row 0.
            var index = -1;
            for (var i = 0; i < IoModelGroup.Count; i++)
            {
                if (IoModelGroup[i].PinName != pinName) continue;
                index = i;
                break;
            }
            // This keeps touch pins as an unbroken run from the first row. Turning touch on makes
            // every earlier row Touch, and turning it off makes every later touch-capable row
            // Input.
            if (touchState)
            {
                for (var i = 0; i < index; i++)
                {
                    // NeedUpdateTouchState is false while each row's type is set here and is
                    // restored to true afterwards.
                    IoModelGroup[i].NeedUpdateTouchState = false;
                    IoModelGroup[i].IoType = MicronPinType.Touch;
                    IoModelGroup[i].NeedUpdateTouchState = true;
                }
                return;
            }
            for (var i = index + 1; i < IoModelGroup.Count; i++)
            {
                // Touch support is checked on the ROM pin at the same position, which relies on
                // rows and pins keeping the same order.
                if (!_maskRom.Pins[i].Supports(MicronPinFunction.Touch)) continue;
                IoModelGroup[i].NeedUpdateTouchState = false;
                IoModelGroup[i].IoType = MicronPinType.Input;
                IoModelGroup[i].NeedUpdateTouchState = true;
            }
        }

        /// <summary>
        /// 获取当前选中SAMPLE和去抖动获取的分解时间
        /// </summary>
        /// <param name="debounceTime">debounceTime</param>
        /// <param name="detectTime">detectTime</param>
        private void GetDetailTimeValue(out int debounceTime, out int detectTime)
        {
            // Low gives 16 and High gives 32, halved for sample time One. For example, Low with
            // One gives 8; Frame4 then gives a debounce of 4 × 8 = 32 ms and a detect time of (4 +
            // 4) × 8 = 64 ms with slow green mode on, or (4 + 3) × 8 = 56 ms with it off.
            var sampleTime = TouchOptionVm.FrameRate == TouchFrameRate.Low ? 16 : 32;
            sampleTime = TouchOptionVm.SampleTime == TouchSampelTime.One ? sampleTime / 2 : sampleTime;
            var debounceNum = ConvertTouchDebounceToInt(TouchOptionVm.DebounceTime);

            debounceTime = debounceNum * sampleTime;
            detectTime = TouchOptionVm.IsSlowGreenModeEnable == OptionSwitch.Enable
                ? (debounceNum + 4) * sampleTime
                : (debounceNum + 3) * sampleTime;
        }

        /// <summary>
        /// 更新显示的详细时间
        /// </summary>
        private void UpdateDetailTime()
        {
            GetDetailTimeValue(out var debounceTime, out var detectTime);
            TouchOptionVm.DetailTimeString = string.Format(DetailTimeString, debounceTime, detectTime);
        }

        /// <summary>
        /// PWM页面改变的响应函数
        /// </summary>
        /// <param name="frameRate">频率</param>
        private void PwmIoFrameRateChanged(HighLowFrameRate frameRate)
        {
            // The PC_01 chip reacts to the two frame rates the other way round. On other chips,
            // Low enables PWM on the rows from Pe3Index onward and High removes it. On PC_01, High
            // enables those rows and Low removes them.
            if (_maskRom.Id != MaskRomId.CDNP83CX11TH_I_PC_01)
            {
                if (frameRate == HighLowFrameRate.Low)
                {
                    for (var i = Pe3Index; i < _ioModelGroup.Count; i++)
                    {
                        _ioModelGroup[i].PwmVisibility = Visibility.Visible;
                    }
                }
                else if (frameRate == HighLowFrameRate.High)
                {
                    for (var i = Pe3Index; i < _ioModelGroup.Count; i++)
                    {
                        var model = _ioModelGroup[i];
                        model.PwmVisibility = Visibility.Collapsed;
                        // Hiding PWM also resets those rows to Input so no hidden row stays in
                        // OutPut.
                        model.IoType = MicronPinType.Input;
                    }
                }
            }
            else
            {
                if (frameRate == HighLowFrameRate.Low)
                {
                    for (var i = Pe3Index; i < _ioModelGroup.Count; i++)
                    {
                        var model = _ioModelGroup[i];
                        model.PwmVisibility = Visibility.Collapsed;
                        model.IoType = MicronPinType.Input;
                    }
                }
                else if (frameRate == HighLowFrameRate.High)
                {
                    for (var i = Pe3Index; i < _ioModelGroup.Count; i++)
                    {
                        _ioModelGroup[i].PwmVisibility = Visibility.Visible;
                    }
                    // After enabling PWM at the high rate on PC_01, this enforces the
                    // single-output rule across all rows.
                    Ny9T001APwmIoChanged(string.Empty);
                }
            }
        }

        /// <summary>
        /// 获取PWIO的真正频率
        /// </summary>
        /// <param name="id">Rom ID</param>
        /// <param name="frameRate">高/低频率</param>
        private PwmIoFrameRate GetPwmIoFrameRate(MaskRomId id, HighLowFrameRate frameRate)
        {
            // PC_01 maps High and Low to KHz66 and Hz4096; other chips map them to Hz4096 and
            // Hz128.
            if (id == MaskRomId.CDNP83CX11TH_I_PC_01)
                return frameRate == HighLowFrameRate.High ? PwmIoFrameRate.KHz66 : PwmIoFrameRate.Hz4096;
            return frameRate == HighLowFrameRate.High ? PwmIoFrameRate.Hz4096 : PwmIoFrameRate.Hz128;
        }

        /// <summary>
        /// 获取PWIO的真正频率
        /// </summary>
        /// <param name="id">Rom ID</param>
        /// <param name="frameRate">频率的值</param>
        private HighLowFrameRate GetHighLowFrameRate(MaskRomId id, PwmIoFrameRate frameRate)
        {
            if (id == MaskRomId.CDNP83CX11TH_I_PC_01)
                return frameRate == PwmIoFrameRate.KHz66 ? HighLowFrameRate.High : HighLowFrameRate.Low;
            // On other chips, any stored rate other than Hz4096 reads as Low, so a KHz66 value
            // would be saved back as Hz128.
            return frameRate == PwmIoFrameRate.Hz4096 ? HighLowFrameRate.High : HighLowFrameRate.Low;
        }

        /// <summary>
        /// 某个场景下相关功能互斥，不允许同时配置
        /// </summary>
        /// <param name="pinName">变化的管脚</param>
        private void Ny9T001APwmIoChanged(string pinName)
        {
            // Applies only to the PC_01 chip at the High PWM IO rate; there, at most one row may
            // be OutPut.
            if (_maskRom.Id != MaskRomId.CDNP83CX11TH_I_PC_01 || PwmIoFrameRateVm.PwmIoFrameRate != HighLowFrameRate.High) return;
            // With no pin name, the first OutPut row is kept and every later OutPut row is reset
            // to Input. With a name, that row is kept and every other OutPut row is reset.
            if (string.IsNullOrEmpty(pinName))
            {
                var first = false;
                foreach (var ioModel in _ioModelGroup)
                {
                    if (ioModel.IoType != MicronPinType.OutPut) continue;
                    if (first)
                    {
                        ioModel.IoType = MicronPinType.Input;
                    }
                    else
                    {
                        first = true;
                    }
                }
            }
            else
            {
                foreach (var ioModel in _ioModelGroup)
                {
                    if (ioModel.PinName == pinName) continue;
                    if (ioModel.IoType == MicronPinType.OutPut)
                    {
                        ioModel.IoType = MicronPinType.Input;
                    }
                }
            }
        }

        /// <summary>
        /// 唤醒方式改变引起的配置实例内部被动值改变
        /// </summary>
        private void WakeupKeyChanged()
        {
            // Stop wakeup turns slow green mode off and locks it. Any other mode restores the
            // availability rule used in Load, based on the enum order after PD_01.
            if (TouchOptionVm.WakeupKey == TouchWakeUpMode.StopWakeup)
            {
                TouchOptionVm.SlowGreenModeStatus = false;
                TouchOptionVm.IsSlowGreenModeEnable = OptionSwitch.Disable;
            }
            else
            {
                TouchOptionVm.SlowGreenModeStatus = _maskRom.Id > MaskRomId.CDNP81CX11TH_I_PD_01;
            }
        }

        private static PinType GetPinType(MicronPort port, int feet)
        {
            // Builds a text key such as "PB3" from the port and pin number, then turns it into a
            // PinType through the enum's description. An unlisted port leaves the key empty.
            var pinType = string.Empty;
            switch (port)
            {
                case MicronPort.PortA:
                    pinType = $"PA{feet}";
                    break;
                case MicronPort.PortB:
                    pinType = $"PB{feet}";
                    break;
                case MicronPort.PortC:
                    pinType = $"PC{feet}";
                    break;
                case MicronPort.PortD:
                    pinType = $"PD{feet}";
                    break;
                case MicronPort.PortE:
                    pinType = $"PE{feet}";
                    break;
                case MicronPort.PortF:
                    pinType = $"PF{feet}";
                    break;
            }
            return (PinType)EnumEx.GetValueFromDescription(pinType, typeof(PinType));
        }
    }
}
