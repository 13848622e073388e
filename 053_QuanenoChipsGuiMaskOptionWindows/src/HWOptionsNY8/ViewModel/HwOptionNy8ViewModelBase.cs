/*
 * Backs the NY8 hardware option window with child view models for the oscillator, LVR, VDD trim,
 * watchdog, noise filter, startup time, timer 0 source and IR current, plus one IoModel row per
 * listed pin. Load copies values from the NY8MaskRom held in _maskRom into those view models and
 * builds the rows; it can first merge a decoded configure file into that same object. Save copies
 * the view models back into _maskRom and can then write a configure file from it. Derived chip
 * classes adjust the result through the LayoutChange, IrCurrentChanged and CustomLoadIoModel
 * hooks. The column visibility properties and _supportInstClockIos are filled while the rows are
 * built.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.Service;
using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Chips.Gui.Properties;
using Quaneno.Core;
using Quaneno.Tools;
using System.Windows;
using TrimOffset = Quaneno.Core.TrimOffset;


namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public partial class HwOptionNy8ViewModelBase : AbstractHwOptionViewModel
    {
        /// <summary>
        /// Copied from config.ToolId in the constructor.
        /// </summary>
        protected Quaneno.Tools.ToolId _toolId;
        /// <summary>
        /// Set with an as cast in the constructor, so it is null when the constructor is given an
        /// object that is not an NY8MaskRom. Load, Save and LoadConfigureFile all read and write
        /// the chip options through this one object.
        /// </summary>
        protected readonly NY8MaskRom _maskRom;
        /// <summary>
        /// Protected label texts that derived classes can read. InternalSourceText and
        /// InternalLrcText hold the same text, and so do ExternalSourceText and ExternalLxtText.
        /// </summary>
        protected const string ExCkiText = "EX__CKI";
        protected const string InternalSourceText = "I__LRC";
        protected const string ExternalSourceText = "E__LXT";
        protected const string Pb1Text = "PB.1";
        protected const string Pa3Text = "PA.3";
        protected const string InternalHrcText = "I__HRC";
        protected const string ExternalHxtText = "E__HXT";
        protected const string ExternalXtText = "E__XT";
        protected const string InternalLrcText = "I__LRC";
        protected const string ExternalLxtText = "E__LXT";
        /// <summary>
        /// The backing fields start at the default Visibility value, Visible, until
        /// CreateIoModelGroup or a derived class assigns them.
        /// </summary>
        private System.Windows.Visibility _resetColumnVisibility;

        private System.Windows.Visibility _instClockColumnVisibility;

        private System.Windows.Visibility _pwmColumnVisibility;

        private System.Windows.Visibility _buzzerColumnVisibility;

        private System.Windows.Visibility _analogColumnVisibility;

        private System.Windows.Visibility _sinkColumnVisibility;

        /// <summary>
        /// Passes every change on to LvrVm, so the LVR control follows the window's engineer mode.
        /// Field initializers run before the base constructor, so LvrVm already exists whenever
        /// this setter runs.
        /// </summary>
        public override bool IsEngineerMode
        {
            get => base.IsEngineerMode;
            set
            {
                // Returning on an equal value keeps repeated assignments from reaching LvrVm
                // again.
                if (base.IsEngineerMode == value)
                {
                    return;
                }

                base.IsEngineerMode = value;
                LvrVm.IsEngineerMode = value;

            }
        }

        /// <summary>
        /// Shown by CreateIoModelGroup when at least one row offers RESET. The equality check means
        /// its repeated per-pin assignments raise a change only when the value actually flips.
        /// </summary>
        public System.Windows.Visibility ResetColumnVisibility
        {
            get => _resetColumnVisibility;
            set
            {
                if (_resetColumnVisibility == value)
                {
                    return;
                }

                _resetColumnVisibility = value;
                RaisePropertyChanged(nameof(ResetColumnVisibility));
            }
        }

        /// <summary>
        /// Shown when at least one row offers InstructionClock.
        /// </summary>
        public System.Windows.Visibility InstClockColumnVisibility
        {
            get => _instClockColumnVisibility;
            set
            {
                if (_instClockColumnVisibility == value)
                {
                    return;
                }

                _instClockColumnVisibility = value;
                RaisePropertyChanged(nameof(InstClockColumnVisibility));
            }
        }

        /// <summary>
        /// Shown when a row offers PDO and the chip supports PWMDBZ.
        /// </summary>
        public System.Windows.Visibility PwmColumnVisibility
        {
            get => _pwmColumnVisibility;
            set
            {
                if (_pwmColumnVisibility == value)
                {
                    return;
                }

                _pwmColumnVisibility = value;
                RaisePropertyChanged(nameof(PwmColumnVisibility));
            }
        }

        /// <summary>
        /// Shown when a row offers BOSC and the chip supports PWMDBZ.
        /// </summary>
        public System.Windows.Visibility BuzzerColumnVisibility
        {
            get => _buzzerColumnVisibility;
            set
            {
                if (_buzzerColumnVisibility == value)
                {
                    return;
                }

                _buzzerColumnVisibility = value;
                RaisePropertyChanged(nameof(BuzzerColumnVisibility));
            }
        }

        /// <summary>
        /// CreateIoModelGroup only ever sets this to Visible, when a row offers AN0. It never
        /// collapses it.
        /// </summary>
        public System.Windows.Visibility AnalogColumnVisibility
        {
            get => _analogColumnVisibility;
            set
            {
                if (_analogColumnVisibility == value)
                {
                    return;
                }

                _analogColumnVisibility = value;
                RaisePropertyChanged(nameof(AnalogColumnVisibility));
            }
        }

        /// <summary>
        /// Shown by any row that has NMOS, CMOS or wakeup support. It is collapsed only through the
        /// first-row rule in CreateIoModelGroup.
        /// </summary>
        public System.Windows.Visibility SinkColumnVisibility
        {
            get => _sinkColumnVisibility;
            set
            {
                if (_sinkColumnVisibility == value)
                {
                    return;
                }

                _sinkColumnVisibility = value;
                RaisePropertyChanged(nameof(SinkColumnVisibility));
            }
        }

        /// <summary>
        /// Get-only and created once in the constructor, so a bound view keeps the same collection
        /// while Load clears and refills it.
        /// </summary>
        public ObservableCollection<IoModel> IoModelGroup { get; }

        /// <summary>
        /// Rows whose pin offers InstructionClock, gathered by CreateIoModelGroup. Load clears it
        /// together with IoModelGroup, but only when a file is read.
        /// </summary>
        protected readonly List<IoModel> _supportInstClockIos = new List<IoModel>();
        /// <summary>
        /// Shown as VddVm.TrimOptions. Load and Save use the same index in this list and in
        /// TrimOffsetEnumList, so both lists must have the same order and length.
        /// </summary>
        protected static readonly List<TrimOffsetItem> TrimOffsetStrings;

        /// <summary>
        /// Load searches this list with IndexOf to pick the shown row, and Save reads it back at
        /// VddVm.SelectedTrimIndex.
        /// </summary>
        protected static readonly List<TrimOffset> TrimOffsetEnumList;

        protected static readonly LvrVoltage[] LvrVoltageMapping;

        #region Workaround for old GUI form matrix.

        #region NY8A

        /// <summary>
        /// Each of these per-chip tables maps an IrcFreq to an array of LvrConfig entries.
        /// </summary>
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable;

        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable;
        #endregion

        #region NY8B
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable56A;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable56A;

        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable53B;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable53B; 
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable51B;

        #endregion

        #region NY8C
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable53C;
        
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable51C;

        #endregion

        #region NY8D
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable53D;
        
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable53D;

        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable51D;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable51F;
        
        #endregion

        #region NY8 51H/H1
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable51H;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable51H1;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable51K;
        #endregion

        #region NY8E
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTableE51D;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTableE51F;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable51E;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable51E;

        
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable54A;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable54A;
        
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable52E;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable52E;
        
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable53E;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable53E;
        
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable54E;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable54E;
        #endregion

        #region NY8 62A
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable62A;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable62A;
        #endregion

        #region NY8 62D
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable62D;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable62D;
        #endregion

        #region NY8 62F1
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable62F1;
        #endregion

        #region NY8 E62D
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTableE62D;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTableE62D;
        #endregion

        #region NY8  71A
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable71A;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable71A;
        #endregion

        #region NY8  72A
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable72A;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable72A;
        #endregion

        #region NY8 M72A
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTableM72A;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTableM72A;
        #endregion

        #region NY8 TM52D
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTableTM52D;
        #endregion

        #region NY8 TE64A
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTableTE64A;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTableTE64A;
        #endregion

        #region NY8 50E
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable50E;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable50E1;
        #endregion

        #region NY8 M84A
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTableM84A;
        #endregion

        #region NY8 2481
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrIrcTable2481;
        protected static readonly Dictionary<IrcFreq, LvrConfig[]> LvrHighExtTable2481;
        #endregion

        /// <summary>
        /// Maps a MaskRomId to a table of the same IrcFreq-to-LvrConfig[] shape as the per-chip
        /// fields above.
        /// </summary>
        protected static readonly Dictionary<MaskRomId, Dictionary<IrcFreq, LvrConfig[]>> LvrHighExtTableMapping;

        protected static readonly Dictionary<MaskRomId, Dictionary<IrcFreq, LvrConfig[]>> LvrIrcTableMapping;
        #endregion
        /// <summary>
        /// The constructor points this view model's two change actions back at this class.
        /// </summary>
        public OscFrequencyViewModel OscFrequencyVm { get; } = new OscFrequencyViewModel();

        public LvrViewModel LvrVm { get; } = new LvrViewModel();

        public VddViewModel VddVm { get; } = new VddViewModel();

        public WatchDogViewModel WatchDogVm { get; } = new WatchDogViewModel();

        public NoiseFilterViewModel NoiseFilterVm { get; } = new NoiseFilterViewModel();

        public StartupTimeViewModel StartupTimeVm { get; } = new StartupTimeViewModel();

        public Timer0SourceViewModel Timer0SourceVm { get; } = new Timer0SourceViewModel();
        public IrCurrentViewModel IrCurrentVm { get; } = new IrCurrentViewModel();
        /// <summary>
        /// The order matters: _maskRom, IoModelGroup, the oscillator callbacks and both mode flags
        /// are set before Initialize, so anything Initialize reaches finds them already in place.
        /// </summary>
        public HwOptionNy8ViewModelBase(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false,bool isQuanenoEngineerMode=false)
            : base(maskRom, config)
        {
            _maskRom = maskRom as NY8MaskRom;
            _toolId = config.ToolId;

            IoModelGroup = new ObservableCollection<IoModel>();
            // Oscillator changes now run ChangeLvrVoltageStatus, and low oscillator changes run
            // GetInternalTimerSourceText.
            OscFrequencyVm.OscFrequencyChangeAction = ChangeLvrVoltageStatus;
            OscFrequencyVm.LowOscChangeAction = GetInternalTimerSourceText;
            IsEngineerMode = isEngineerMode;
            IsQuanenoEngineerMode = isQuanenoEngineerMode;
            Initialize(config);
        }

        /// <summary>
        /// Base layout: IR current and noise filter are enabled, and two startup time choices are
        /// collapsed. Load calls this last, so an override has the final say over visibility and
        /// enable state.
        /// </summary>
        protected virtual void LayoutChange()
        {
            IrCurrentVm.IsEnable = true;
            NoiseFilterVm.IsEnable = true;

            StartupTimeVm.LowTimeVisibility = System.Windows.Visibility.Collapsed;
            StartupTimeVm.LowestTimeVisibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Empty hook that Load attaches as IrCurrentVm.IrCurrentChangedAction. Derived chips
        /// override it to react to IR current changes.
        /// </summary>
        protected virtual void IrCurrentChanged()
        {
        }

        /// <summary>
        /// Maps the oscillator clock type stored in an NY8 configure file to the IrcFreq value kept
        /// in HighXTFreq. For example, O12M gives Fclk72M and O20M gives Fclk130M. Any value
        /// without its own case gives Fclk32M. The default label's place among the cases has no
        /// effect on which case matches.
        /// </summary>
        protected IrcFreq ExternalOscillatorClockConvert(OscillatorClockType oscillatorClock)
        {
            switch (oscillatorClock)
            {
                case OscillatorClockType.O6M:
                    return IrcFreq.Fclk24M;

                default:
                    return IrcFreq.Fclk32M;

                case OscillatorClockType.O10M:
                    return IrcFreq.Fclk65M;

                case OscillatorClockType.O12M:
                    return IrcFreq.Fclk72M;

                case OscillatorClockType.O16M:
                    return IrcFreq.Fclk90M;

                case OscillatorClockType.O20M:
                    return IrcFreq.Fclk130M;
            }
        }

        /// <summary>
        /// Converts the trim offset read from a QWriter chunk to the Quaneno.Core enum member with
        /// the same name, from N100 to P100 in steps of 5. For example, N35 gives N35. Any value
        /// outside that set gives P0.
        /// </summary>
        protected TrimOffset TrimOffsetConvert(Bin.Core.Options.TrimOffset trimOffse)
        {
            switch (trimOffse)
            {
                case Bin.Core.Options.TrimOffset.N100:
                    return TrimOffset.N100;

                case Bin.Core.Options.TrimOffset.N95:
                    return TrimOffset.N95;

                case Bin.Core.Options.TrimOffset.N90:
                    return TrimOffset.N90;

                case Bin.Core.Options.TrimOffset.N85:
                    return TrimOffset.N85;

                case Bin.Core.Options.TrimOffset.N80:
                    return TrimOffset.N80;

                case Bin.Core.Options.TrimOffset.N75:
                    return TrimOffset.N75;

                case Bin.Core.Options.TrimOffset.N70:
                    return TrimOffset.N70;

                case Bin.Core.Options.TrimOffset.N65:
                    return TrimOffset.N65;

                case Bin.Core.Options.TrimOffset.N60:
                    return TrimOffset.N60;

                case Bin.Core.Options.TrimOffset.N55:
                    return TrimOffset.N55;

                case Bin.Core.Options.TrimOffset.N50:
                    return TrimOffset.N50;

                case Bin.Core.Options.TrimOffset.N45:
                    return TrimOffset.N45;

                case Bin.Core.Options.TrimOffset.N40:
                    return TrimOffset.N40;

                case Bin.Core.Options.TrimOffset.N35:
                    return TrimOffset.N35;

                case Bin.Core.Options.TrimOffset.N30:
                    return TrimOffset.N30;

                case Bin.Core.Options.TrimOffset.N25:
                    return TrimOffset.N25;

                case Bin.Core.Options.TrimOffset.N20:
                    return TrimOffset.N20;

                case Bin.Core.Options.TrimOffset.N15:
                    return TrimOffset.N15;

                case Bin.Core.Options.TrimOffset.N10:
                    return TrimOffset.N10;

                case Bin.Core.Options.TrimOffset.N5:
                    return TrimOffset.N5;

                case Bin.Core.Options.TrimOffset.P0:
                    return TrimOffset.P0;

                case Bin.Core.Options.TrimOffset.P5:
                    return TrimOffset.P5;

                case Bin.Core.Options.TrimOffset.P10:
                    return TrimOffset.P10;

                case Bin.Core.Options.TrimOffset.P15:
                    return TrimOffset.P15;

                case Bin.Core.Options.TrimOffset.P20:
                    return TrimOffset.P20;

                case Bin.Core.Options.TrimOffset.P25:
                    return TrimOffset.P25;

                case Bin.Core.Options.TrimOffset.P30:
                    return TrimOffset.P30;

                case Bin.Core.Options.TrimOffset.P35:
                    return TrimOffset.P35;

                case Bin.Core.Options.TrimOffset.P40:
                    return TrimOffset.P40;

                case Bin.Core.Options.TrimOffset.P45:
                    return TrimOffset.P45;

                case Bin.Core.Options.TrimOffset.P50:
                    return TrimOffset.P50;

                case Bin.Core.Options.TrimOffset.P55:
                    return TrimOffset.P55;

                case Bin.Core.Options.TrimOffset.P60:
                    return TrimOffset.P60;

                case Bin.Core.Options.TrimOffset.P65:
                    return TrimOffset.P65;

                case Bin.Core.Options.TrimOffset.P70:
                    return TrimOffset.P70;

                case Bin.Core.Options.TrimOffset.P75:
                    return TrimOffset.P75;

                case Bin.Core.Options.TrimOffset.P80:
                    return TrimOffset.P80;

                case Bin.Core.Options.TrimOffset.P85:
                    return TrimOffset.P85;

                case Bin.Core.Options.TrimOffset.P90:
                    return TrimOffset.P90;

                case Bin.Core.Options.TrimOffset.P95:
                    return TrimOffset.P95;

                case Bin.Core.Options.TrimOffset.P100:
                    return TrimOffset.P100;

                default:
                    return TrimOffset.P0;
            }
        }

        /// <summary>
        /// Fills the shared controls from the body. A configure file given by path is decoded
        /// first and its options are copied into the body, because the derived chips read their
        /// own options from _maskRom after this returns.
        /// </summary>
        protected override void Load(string filePath)
        {
            // A null or empty path skips the file and loads from _maskRom as it already is.
            if (!string.IsNullOrEmpty(filePath))
            {
                LoadConfigureFile(filePath);
                // The rows are rebuilt only after the file has passed every check.
                IoModelGroup.Clear();
                _supportInstClockIos.Clear();
            }

            // When a file was read, _maskRom already holds its values at this point, so the rows
            // show the file's pin settings.
            CreateIoModelGroup(_maskRom);

            // The oscillator choices run ChangeLvrVoltageStatus, which resets the LVR choice to
            // the clock's default, so the stored LVR values are set after them.
            OscFrequencyVm.HighOsc = _maskRom.HighOsc;
            OscFrequencyVm.LowOsc = _maskRom.LowOsc;
            OscFrequencyVm.HighCrystal = _maskRom.HighXTFreq;
            OscFrequencyVm.InstructionClock = _maskRom.InstructionClock;
            OscFrequencyVm.HighIrcFreq = _maskRom.IrcFreq;
            ChangeLvrVoltageStatus();
            GetInternalTimerSourceText();

            // The LVR setting is worked out by GetLvrSettingFromMaskRom instead of being read from
            // a single field.
            LvrVm.LvrSetting = GetLvrSettingFromMaskRom(_maskRom);
            LvrVm.LvrVoltage = _maskRom.LvrVoltage;

            VddVm.TrimOptions = TrimOffsetStrings;
            // A trim missing from the list shows the no-offset entry.
            var trimIndex = TrimOffsetEnumList.IndexOf(_maskRom.TrimSetting);
            // For example, a TrimSetting at position 3 of TrimOffsetEnumList selects
            // TrimOffsetStrings[3]. FindIndex returns -1 when no entry is marked IsDefault.
            VddVm.SelectedTrimIndex = trimIndex >= 0 ? trimIndex : TrimOffsetStrings.FindIndex(item => item.IsDefault);
            VddVm.VddVoltage = _maskRom.VddVoltage;

            WatchDogVm.IsWatchDogEnable = _maskRom.Wdt;
            WatchDogVm.WatchDogEvent = _maskRom.WdtEvent;
            WatchDogVm.WatchDogTimeBase = _maskRom.WdtTimeBase;

            NoiseFilterVm.IsNoiseFilterEnable = _maskRom.NoiseFilter;
            StartupTimeVm.StartupTime = _maskRom.StartUpTime;
            Timer0SourceVm.Timer0Source = _maskRom.Timer0Source;

            IrCurrentVm.IrCurrent = _maskRom.IrCurrect;
            // On the first Load the hook is attached only after IrCurrent is set, so that first
            // assignment cannot reach IrCurrentChanged through this action.
            IrCurrentVm.IrCurrentChangedAction = IrCurrentChanged;

            LayoutChange();
        }

        /// <summary>
        /// Decodes an NY8 configure file into a fresh body and copies its options, pin settings
        /// and the values kept beside the config block into _maskRom. A file of another kind or
        /// chip family is refused before anything is changed.
        /// </summary>
        private void LoadConfigureFile(string filePath)
        {
            // Every refusal below throws ArgumentException with a message from MessageService.
            // This happens before _maskRom is written, so a rejected file leaves the current
            // options as they are.
            var configureFile = ConfigureFileManager.Read(filePath).ConfigureFile;
            // Only NY8ConfigureFile and NY8TConfigureFile are accepted, and both are handled by
            // name further down.
            if (!(configureFile is NY8ConfigureFile) && !(configureFile is NY8TConfigureFile))
            {
                throw new ArgumentException(MessageService.GetMessageString("E0000"));
            }

            // Decoding goes into a separate body for the same MaskRomId instead of into _maskRom
            // directly, so a decode failure cannot leave _maskRom half written.
            IMicronMaskRom body = (IMicronMaskRom)MaskRomManager.GetBody(_maskRom.Id);
            // Rejects a file made for another chip family. E0001 is formatted with the replaced
            // "NY8" text.
            if (body.Family != configureFile.ChipFamily)
            {
                throw new ArgumentException(string.Format(MessageService.GetMessageString("E0001"), MessageService.Replace("NY8")));
            }

            // LoadFrom decodes the file data from offset 0 and takes the body by ref, so it may
            // replace the object. The NY8MaskRom cast is therefore done on the result and not on
            // the body from GetBody.
            if (!ConfigBlockConverter.LoadFrom(configureFile.Data, ref body, 0, configureFile.GenerateConfigBlockConvertConfigure))
            {
                throw new ArgumentException(MessageService.GetMessageString("E0000"));
            }

            var loaded = body as NY8MaskRom;
            if (loaded == null)
            {
                throw new ArgumentException(MessageService.GetMessageString("E0000"));
            }

            // The reverse of what CreateConfigure keeps beside the config block.
            if (configureFile is NY8ConfigureFile ny8File)
            {
                loaded.HighXTFreq = ExternalOscillatorClockConvert(ny8File.ConfigBlockInfo.ExternalOscillatorClock);
                loaded.PackageType = ny8File.ConfigBlockInfo.PackageType;
                loaded.IspFunciton = ny8File.ConfigBlockInfo.IspFunction ? OptionSwitch.ON : OptionSwitch.OFF;
                loaded.Use_TMx_HRC = ny8File.ConfigBlockInfo.UseTMxHRC ? OptionSwitch.ON : OptionSwitch.OFF;
                loaded.SpecialIVRCFreq = ny8File.ConfigBlockInfo.SpecialVHRCFreq ? OptionSwitch.ON : OptionSwitch.OFF;
            }
            else if (configureFile is NY8TConfigureFile ny8TFile)
            {
                loaded.HighXTFreq = ExternalOscillatorClockConvert(ny8TFile.ConfigBlockInfo.ExternalOscillatorClock);
                // True only for the TE64A mask ROM id when the file's NewFunction flag is set.
                // Every other chip gets false.
                loaded.IsNY8TE64AVersionC = loaded.Id == MaskRomId.NY8_TE64A_MaskRomId0x8101 && ny8TFile.ConfigBlockInfo.NewFunction;
                loaded.IspFunciton = ny8TFile.ConfigBlockInfo.IspFunction ? OptionSwitch.ON : OptionSwitch.OFF;
            }

            // The trim offset comes only from the optional QWriter chunk. Without that chunk,
            // TrimSetting keeps whatever the decode produced.
            if (configureFile.TryGetExternalChunk(out Quaneno.Bin.Core.QuanenoRiffQWriterInfo qwriterInfo))
            {
                loaded.TrimSetting = TrimOffsetConvert(qwriterInfo.TrimOffset);
            }

            // Copies into the existing _maskRom instead of replacing it, because the constructor
            // and the derived classes keep this same reference.
            CopySettableProperties(loaded, _maskRom);
            // Stops at the shorter of the two pin lists, so pins beyond the common count stay
            // unchanged on either side.
            for (var i = 0; i < _maskRom.Pins.Count && i < loaded.Pins.Count; i++)
            {
                CopySettableProperties(loaded.Pins[i], _maskRom.Pins[i]);
            }
        }

        /// <summary>
        /// Copies every public property that can be read and written from one object to another of
        /// the same type.
        /// </summary>
        private static void CopySettableProperties(object source, object target)
        {
            // Properties are taken from the target's runtime type and read from the source through
            // the same PropertyInfo. The source must therefore be of that type or derive from it,
            // or GetValue throws.
            foreach (var property in target.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                // GetSetMethod() without arguments returns only a public setter, so properties
                // with non-public setters are skipped, and indexers are left out. Reference-typed
                // values are assigned as references, not cloned.
                if (property.CanRead && property.GetSetMethod() != null && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(target, property.GetValue(source));
                }
            }
        }

        /// <summary>
        /// Writes every view model value back into _maskRom, then the pin rows, and writes a
        /// configure file only when a path is given. With a null or empty path, only the in-memory
        /// options change.
        /// </summary>
        protected override void Save(string filePath)
        {
            _maskRom.HighOsc = OscFrequencyVm.HighOsc;

            _maskRom.LowOsc = OscFrequencyVm.LowOsc;

            _maskRom.IrcFreq = OscFrequencyVm.HighIrcFreq;

            _maskRom.HighXTFreq = OscFrequencyVm.HighCrystal;

            _maskRom.InstructionClock = OscFrequencyVm.InstructionClock;

            // The LVR setting is stored through SetLvrSettingByLvrSettingWithHaltMode and not by a
            // direct field assignment.
            SetLvrSettingByLvrSettingWithHaltMode(LvrVm.LvrSetting);

            _maskRom.LvrVoltage = LvrVm.LvrVoltage;

            _maskRom.VddVoltage = VddVm.VddVoltage;

            // SelectedTrimIndex must be a valid index into TrimOffsetEnumList, otherwise the list
            // indexer throws. The list order matches the TrimOffsetStrings options shown in Load.
            _maskRom.TrimSetting = TrimOffsetEnumList[VddVm.SelectedTrimIndex];

            _maskRom.Wdt = WatchDogVm.IsWatchDogEnable;

            _maskRom.WdtEvent = WatchDogVm.WatchDogEvent;

            _maskRom.WdtTimeBase = WatchDogVm.WatchDogTimeBase;

            _maskRom.NoiseFilter = NoiseFilterVm.IsNoiseFilterEnable;

            _maskRom.StartUpTime = StartupTimeVm.StartupTime;

            _maskRom.Timer0Source = Timer0SourceVm.Timer0Source;

            _maskRom.IrCurrect = IrCurrentVm.IrCurrent;

            // Pin settings are written after the chip-level options, before any file is created
            // from _maskRom.
            SaveIoModelGroup();

            if (!string.IsNullOrEmpty(filePath))
            {
                // The file is built from _maskRom, so every assignment above must be done before
                // this call.
                MaskOptionWindowManager.CreateConfigureFile(filePath, _maskRom);
            }
        }

        /// <summary>
        /// Builds one row per listed pin and decides which columns the pin grid shows. Each row's
        /// IoType and SinkType start from the pin's stored settings.
        /// </summary>
        protected virtual void CreateIoModelGroup(NY8MaskRom maskRom)
        {
            // Counts the rows added. It drives the alternating background and the first-row rule
            // for the sink column.
            var count = 0;
            // Only these four columns are collapsed up front. Each one is shown again only by a
            // row that offers its function.
            ResetColumnVisibility = System.Windows.Visibility.Collapsed;
            InstClockColumnVisibility = System.Windows.Visibility.Collapsed;
            PwmColumnVisibility = System.Windows.Visibility.Collapsed;
            BuzzerColumnVisibility = System.Windows.Visibility.Collapsed;

            foreach (var micronPin in maskRom.Pins)
            {
                // Pins that are not NY8MicronPin get no row.
                var pin = micronPin as NY8MicronPin;
                if (pin == null)
                {
                    continue;
                }

                List<MicronPinFunction> functionList;
                // IsSupportSpecialFunction is the first operand, so it always runs and
                // functionList is always assigned. A pin still gets a row without special
                // functions when the chip supports any of the three wakeup functions, which then
                // lists every NY8 pin.
                if (!(IsSupportSpecialFunction(pin, maskRom, out functionList) ||
                    maskRom.Supports(HardwareFunction.WAKEUP01) ||
                    maskRom.Supports(HardwareFunction.WAKEUP67) ||
                    maskRom.Supports(HardwareFunction.WAKEUP_NORMAL)))
                {
                    continue;
                }

                // Every row starts with all per-pin controls Hidden, which keeps their space in
                // the grid, unlike Collapsed. IoType and SinkType start as Normal. The name joins
                // the port string and Feet with a dot. Backgrounds alternate: rows 0 and 2 use
                // entry 0, and row 1 uses entry 1.
                var ioModel = new IoModel
                {
                    PinName = string.Format("{0}.{1}", pin.Port.GetPortString(), pin.Feet),
                    IoType = IoType.Normal,
                    AnalogVisibility = System.Windows.Visibility.Hidden,
                    BuzzerVisibility = System.Windows.Visibility.Hidden,
                    InstClockVisibility = System.Windows.Visibility.Hidden,
                    IrVisibility = System.Windows.Visibility.Hidden,
                    IsAnalogInput = pin.AnalogInput == OptionSwitch.Enable,
                    IsSinkEnable = true,
                    PwmVisibility = System.Windows.Visibility.Hidden,
                    ResetVisibility = System.Windows.Visibility.Hidden,
                    SinkType = SinkType.Normal,
                    SinkVisibility = System.Windows.Visibility.Hidden,
                    BackgroundBrush = BackgroundBrushList[count % 2],
                    
                };

                // The checks run in the order Reset, instruction clock, PWM, buzzer, and each
                // later match overwrites IoType. For example, a pin of type Reset whose PwmOutput
                // is Enable ends as IoType.Pwm.
                if (functionList.Contains(MicronPinFunction.RESET))
                {
                    ioModel.ResetVisibility = System.Windows.Visibility.Visible;
                    ResetColumnVisibility = System.Windows.Visibility.Visible;
                    if (pin.Type == MicronPinType.Reset)
                    {
                        ioModel.IoType = IoType.Reset;
                    }
                }

                if (functionList.Contains(MicronPinFunction.InstructionClock))
                {
                    ioModel.InstClockVisibility = System.Windows.Visibility.Visible;
                    InstClockColumnVisibility = System.Windows.Visibility.Visible;
                    if (pin.Type == MicronPinType.Inst)
                    {
                        ioModel.IoType = IoType.InstClockOut;
                    }

                    // Added whenever the pin offers the function, whether or not it is currently
                    // the clock output.
                    _supportInstClockIos.Add(ioModel);
                }

                // The PWM and buzzer controls need the chip-level PWMDBZ support as well as the
                // pin function.
                if (functionList.Contains(MicronPinFunction.PDO) && maskRom.Supports(HardwareFunction.PWMDBZ))
                {
                    ioModel.PwmVisibility = System.Windows.Visibility.Visible;

                    PwmColumnVisibility = System.Windows.Visibility.Visible;
                    if (pin.PwmOutput == OptionSwitch.Enable)
                    {
                        ioModel.IoType = IoType.Pwm;
                    }
                }

                if (functionList.Contains(MicronPinFunction.BOSC) && maskRom.Supports(HardwareFunction.PWMDBZ))
                {
                    ioModel.BuzzerVisibility = System.Windows.Visibility.Visible;
                    BuzzerColumnVisibility = System.Windows.Visibility.Visible;
                    if (pin.BuzzerOutput == OptionSwitch.Enable)
                    {
                        ioModel.IoType = IoType.Buzzer;
                    }
                }

                // Only the control is shown here. IsAnalogInput was already taken from
                // pin.AnalogInput.
                if (functionList.Contains(MicronPinFunction.AN0))
                {
                    ioModel.AnalogVisibility = System.Windows.Visibility.Visible;
                    AnalogColumnVisibility = System.Windows.Visibility.Visible;
                }

                // The sink column is collapsed by the first listed pin when it lacks NMOS, CMOS
                // and wakeup support; any pin that has them makes SinkColumnVisibility visible,
                // and later pins without them do not collapse it again.
                if (functionList.Contains(MicronPinFunction.NMOS) ||
                    functionList.Contains(MicronPinFunction.CMOS) ||
                    maskRom.Supports(HardwareFunction.WAKEUP01) ||
                    maskRom.Supports(HardwareFunction.WAKEUP67) ||
                    maskRom.Supports(HardwareFunction.WAKEUP_NORMAL))
                {
                    ioModel.SinkVisibility = System.Windows.Visibility.Visible;
                    SinkColumnVisibility = System.Windows.Visibility.Visible;
                    // When several sink options are enabled, the last check wins: Small over Large
                    // over Constant. For example, Constant and Small both enabled give
                    // SinkType.Small.
                    if (pin.ConstantSink == OptionSwitch.Enable)
                    {
                        ioModel.SinkType = SinkType.Constant;
                    }

                    if (pin.LargeSink == OptionSwitch.Enable)
                    {
                        ioModel.SinkType = SinkType.Large;
                    }

                    if (pin.SmallSink == OptionSwitch.Enable)
                    {
                        ioModel.SinkType = SinkType.Small;
                    }
                }
                else if (count == 0)
                {
                    SinkColumnVisibility = System.Windows.Visibility.Collapsed;
                }


                // The hook runs before the row is added, so a derived class's changes are in place
                // when the row reaches the bound collection.
                CustomLoadIoModel(ioModel, pin, functionList);
                IoModelGroup.Add(ioModel);
                count++;
            }
        }

        /// <summary>
        /// Empty hook that derived chips override to set extra row fields from the pin and its
        /// function list.
        /// </summary>
        protected virtual void CustomLoadIoModel(IoModel model, NY8MicronPin pin, List<MicronPinFunction> functionList)
        {
        }
    }
}
