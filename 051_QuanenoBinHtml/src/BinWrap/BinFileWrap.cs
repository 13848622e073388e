/*
 * Wraps a core binary file and a report configuration into the read-only view that the HTML report
 * reads: file facts preformatted as strings, option values as typed results, pins, sentences and
 * sections. The constructor resolves the effective frequency and trim percentage once, from the
 * coder settings in the configuration and the file's trim-target option. Every option read goes
 * through GetFileOption, which tries the configuration's option override first and then asks the
 * file, using an OTP-specific lookup when an OtpId was supplied. Pins and sentence lists are built
 * on first request and cached for the life of the wrapper, while most section lists are rebuilt on
 * each call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using TrimOffset = Quaneno.Bin.Core.Options.TrimOffset;
using Quaneno.Bin.Html.Factories;
using Quaneno.Bin.Html.Util;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Html.BinWrap
{
    internal class BinFileWrap : IBinFileWrap
    {
        /// <summary>
        /// Report configuration; it supplies the forced client name, coder settings, option
        /// overrides, build type and document type read throughout the class.
        /// </summary>
        private readonly ConfigData _config;
        private readonly Core.IBinFile _file;
        /// <summary>
        /// Effective frequency worked out in the constructor and returned for the NYTrimTarget
        /// option instead of the file's raw value.
        /// </summary>
        private readonly double _frequency;
        /// <summary>
        /// Cache of sentence lists keyed first by sentence mode and then by step table, filled on
        /// demand by the public GetSentences.
        /// </summary>
        private readonly Dictionary<SentencesModeType, Dictionary<StepTableType, IList<ISectionItem>>> _sentenceMap =
            new Dictionary<SentencesModeType, Dictionary<StepTableType, IList<ISectionItem>>>();
        /// <summary>
        /// -1 means no OtpId was given; GetFileOption checks for this value to choose between the
        /// OTP-specific and the general option lookup.
        /// </summary>
        private readonly OtpId _otp = (OtpId)(-1);
        /// <summary>
        /// Null until GetPins first runs, then holds the list built by GetPinsFromFile.
        /// </summary>
        private IList<IPinWarp> _pins;

        /// <summary>
        /// A null otpid leaves _otp at -1. _file and _config must be assigned before the
        /// GetFileOption call further down, because that call reads both fields and _otp.
        /// </summary>
        public BinFileWrap(Core.IBinFile binfile, ConfigData config, OtpId? otpid)
        {
            if (otpid != null)
            {
                _otp = otpid.Value;
            }
            _file = binfile;
            _config = config;
            // The custom format "#,#" inserts group separators, so 1234567 becomes "1,234,567
            // bytes"; a size of zero formats as an empty number and leaves only " bytes".
            FileSize = binfile.FileSize.ToString("#,#", CultureInfo.InvariantCulture) + " bytes";
            ToolVersion = binfile.ApplicationVersion.MainVersion;
            // For version parts 2, 5, 10 and 3 this produces "2.5 [Build: 10.3]".
            ToolVerInternal = binfile.ApplicationVersion.Major + "." + binfile.ApplicationVersion.Minor +
                              " [Build: " + binfile.ApplicationVersion.Build + "." +
                              binfile.ApplicationVersion.Revision + "]";
            Client = binfile.Client;
            // A non-empty ForceClientName replaces the client name stored in the file.
            if (!string.IsNullOrEmpty(config?.ForceClientName))
            {
                Client = config.ForceClientName;
            }
            _frequency = 0;
            // Without coder settings, the trim offset stays at the enum default and the frequency
            // stays 0, so the first branch below is taken whenever a trim target exists.
            TrimOffset type = default(TrimOffset);
            if (config.NYCoderSetting != null)
            {
                _frequency = config.NYCoderSetting.Frequency;
                type = config.NYCoderSetting.TrimOffset;
            }
            // Stays 1 when the file has no trim-target option and no override supplies one; the
            // frequency then keeps the coder-setting value or 0.
            TrimPercentage = 1d;
            var resultTarget = GetFileOption<double>(OptionItem.NYTrimTarget);
            if (resultTarget != null)
            {
                // A configured frequency below 0.1 in magnitude counts as unset. The file's target
                // then becomes the frequency, and the percentage is the offset factor alone.
                if (Math.Abs(_frequency) < 0.1)
                {
                    _frequency = resultTarget.Value;
                    TrimPercentage *= TrimOffsetConverter.ConvertToDouble(type);
                }
                else
                {
                    // Example: a configured frequency of 8 with an offset factor of 1 and a target
                    // of 10 gives a frequency of 8 and a percentage of 0.8. Because this is double
                    // division, a target of 0 yields an infinite or NaN percentage rather than an
                    // exception.
                    var targetV = resultTarget.Value;
                    _frequency *= TrimOffsetConverter.ConvertToDouble(type);
                    TrimPercentage = _frequency/targetV;
                }
            }
        }

        #region IBinFileWrap members

        public Core.IBinFile BinFile
        {
            get { return _file; }
        }

        public string CheckSum
        {
            get { return _file.Checksum; }
        }

        public string Client { get; }

        public string FileName
        {
            get { return _file.FileName; }
        }

        public string FileSize { get; }

        public string IcName
        {
            get { return _file.Chip.ChipName; }
        }

        public bool IsSupportOtp
        {
            get { return _file.IsSupportOtp; }
        }

        public bool IsSupportRollingCode
        {
            get { return _file.IsSupportRollingCode; }
        }

        /// <summary>
        /// A missing license list is turned into an empty sequence, so callers can enumerate the
        /// result without a null check.
        /// </summary>
        public IEnumerable<QuanenoLicense> Licenses
        {
            get { return BinFile.LicenseInformation == null ? Enumerable.Empty<QuanenoLicense>() : BinFile.LicenseInformation; }
        }

        /// <summary>
        /// Reports the trim target as stored in the file, or as overridden, before any adjustment.
        /// It returns 0.0 when neither exists, whereas GetOption(NYTrimTarget) returns the adjusted
        /// frequency.
        /// </summary>
        public double SourceFrequecny

        {
            get { return GetFileOption<double>(OptionItem.NYTrimTarget)?.Value ?? 0.0; }
        }

        public string ToolName
        {
            get { return _file.ApplicationName; }
        }

        public string ToolVerInternal { get; }

        public string ToolVersion { get; }

        public double TrimPercentage { get; }

        /// <summary>
        /// The only settable member. Nothing in this class writes or reads it.
        /// </summary>
        public string UsedRom { get; set; }

        public Chip GetChip()
        {
            return _file.Chip;
        }

        /// <summary>
        /// The base wrapper has no extended options and returns null for every item; subclasses can
        /// override this.
        /// </summary>
        public virtual IResult GetExtOption(ExtOptionItem option)
        {
            return null;
        }

        public virtual IList<ISectionItem> GetMelodySection()
        {
            return GetSection<MidiSection>();
        }

        public virtual IList<ISectionItem> GetMuteSection()
        {
            return GetSection<MuteSection>();
        }

        /// <summary>
        /// Maps each option to the value type it is stored as, and GetFileOption reads it with that
        /// type. An option that is present comes back as a typed result; one that is absent comes
        /// back as null. The type chosen here must match the override's value, because
        /// GetFileOption casts that value directly to T, and a mismatch throws
        /// InvalidCastException. Any option not listed falls to the default case and throws
        /// UndefineOptionItemException, so a new option needs its own case here before reports can
        /// read it.
        /// </summary>
        public virtual IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                // This is the only option read as ActiveHlbType.
                case OptionItem.NYClockStabilityPromoteOption:
                    return GetFileOption<ActiveHlbType>(option);

                case OptionItem.A0WDTOption:
                case OptionItem.A0DualWKOption:
                case OptionItem.KeyCodeSizeOption:
                case OptionItem.KeyDebouceOption:
                case OptionItem.EnvelopePlayMode:
                case OptionItem.EnvelopeRampMode:
                case OptionItem.FadeIn:
                case OptionItem.PaddingType:
                case OptionItem.EnvelopeResynControl:
                case OptionItem.PullPolarityOption:
                case OptionItem.XHOscillatorControl:
                case OptionItem.LCOscillatorControl:
                case OptionItem.ExternalPitchControl:
                case OptionItem.ExternalClock:
                case OptionItem.ExternalCrystalOscillatorControl:
                case OptionItem.RCOscillatorControl:
                case OptionItem.ADCSelection:
                case OptionItem.DACSelection:
                case OptionItem.HighDriving:
                case OptionItem.RegulatorSettingOption:
                case OptionItem.INTDensityOption:
                case OptionItem.EXTDensityOption:
                case OptionItem.PullDownResistorEnable:
                case OptionItem.PulseTriggerMode:
                case OptionItem.PulseTriggerFlash:
                case OptionItem.Timer2Operate:
                case OptionItem.HdSimpleOption:
                case OptionItem.OpllControlOption:
                case OptionItem.Pll_8x_EnableOption:
                case OptionItem.LvrEnableOption:
                case OptionItem.DynamicLvrDetectMode:
                case OptionItem.TriggerSignalLength:
                case OptionItem.HardwareIPOption:
                case OptionItem.SuspendModeOption:
                case OptionItem.ADC_0_OutputMode:
                case OptionItem.ADC_1_OutputMode:
                case OptionItem.MatrixBTriggerOption:
                case OptionItem.MatrixBDebounceCountEnableOption:
                case OptionItem.GyOption:
                case OptionItem.CoOption:
                case OptionItem.HsOption:
                case OptionItem.BuzzerModeOption:
                case OptionItem.DecoderDCMDetectOption:
                case OptionItem.DCMPolarityOption:
                case OptionItem.GPIO9KeyInputMode:
                case OptionItem.EPROM_Write:
                case OptionItem.WriteEPROM:
                case OptionItem.LayerAction:
                case OptionItem.LayerActionKeyOn:
                case OptionItem.IOdeb_0:
                case OptionItem.IOdeb_1:
                case OptionItem.PitchApplyNote:
                case OptionItem.PitchApplyLength:
                case OptionItem.NY3SentTableBoundOption:
                case OptionItem.ScanRepeat:
                case OptionItem.KeydownOverrideEnable:
                case OptionItem.StartupPcClockOption:
                case OptionItem.StartupSentenceOption:
                case OptionItem.BundlingSpeedOption:
                case OptionItem.BundlingSpeedQQOption:
                case OptionItem.TdeLvrSelection:
                case OptionItem.A0KeyExOption:
                case OptionItem.VddOption:
                case OptionItem.ChlMatrixRemappingOption:
                case OptionItem.KeyWkupModeOption:
                case OptionItem.DAC2ADCEnable:
                case OptionItem.RefBufferOption:
                case OptionItem.Pm_pll_option:
                case OptionItem.DualMatrix_PB0:
                case OptionItem.A0KeyMatrixSel:
                case OptionItem.EchoMemory:
                case OptionItem.DpScanOption:
                case OptionItem.ExclusiveBundlingOption:
                case OptionItem.PAGNDOutput:
                case OptionItem.DigitalReMappingOption:
                case OptionItem.VolumeOption:
                case OptionItem.Midi314LayerResetEnable:
                case OptionItem.LedDisplayPosEventOption:
                case OptionItem.LedDisplayNegEventOption:
                case OptionItem.TurnOnFirstTrackOption:
                case OptionItem.Dpc_s7SourceOption:
                    // All the preceding labels are on/off style options read as SwitchType.
                    return GetFileOption<SwitchType>(option);

                case OptionItem.PA_Number:
                case OptionItem.PB_Number:
                case OptionItem.PC_Number:
                case OptionItem.NY3Channel0PinSelectionOption:
                case OptionItem.NY3Channel1PinSelectionOption:
                case OptionItem.NY3Channel2PinSelectionOption:
                case OptionItem.SpeakerDriverTypeOption:
                case OptionItem.BundlingPinSwap:
                case OptionItem.IOdeb_time:
                case OptionItem.IOdeb_number:
                case OptionItem.PitchApplyPin:
                case OptionItem.PitchReleasePin:
                case OptionItem.NY3SentTableBoundCh:
                case OptionItem.BundlingPinOption:
                case OptionItem.WakeupNumberOption:
                case OptionItem.GyodCoDetectOption:
                case OptionItem.EPROM_V2:
                case OptionItem.EPROM_V3:
                case OptionItem.BundlingPinOption2:
                case OptionItem.Dpdato_Option:
                    // Each of these options holds a pin selection and is read as PinType.
                    return GetFileOption<PinType>(option);
                case OptionItem.DelayTimeA0:
                case OptionItem.PitchUpandDown:
                case OptionItem.SoftPwm0InitialValueOption:
                case OptionItem.SoftPwm1InitialValueOption:
                case OptionItem.SoftPwm2InitialValueOption:
                case OptionItem.SoftPwm3InitialValueOption:
                case OptionItem.SoftPwm4InitialValueOption:
                case OptionItem.SoftPwm5InitialValueOption:
                case OptionItem.SoftPwm6InitialValueOption:
                case OptionItem.SoftPwm7InitialValueOption:
                    return GetFileOption<TimeType>(option);
                case OptionItem.ChannelModeOption:
                case OptionItem.StartUpTimeOption:
                case OptionItem.InstructionClockStabilityTimeOption:
                case OptionItem.SentenceModeOption:
                case OptionItem.InstPCTime:
                case OptionItem.MatrixLoop:
                case OptionItem.RecordLoop:
                case OptionItem.HardwareIP0:
                case OptionItem.AudioDataOutputLength:
                case OptionItem.DelayBeforeStart:
                case OptionItem.TicksBeforePrepareOutput:
                case OptionItem.TicksBeforeAudioOutput:
                case OptionItem.TriggerAfterPinSound:
                case OptionItem.VolumePotentiometer0:
                case OptionItem.EddMaskTime:
                case OptionItem.PaddingC:
                case OptionItem.ClockStabilityPromoteOption:
                case OptionItem.StartupChangeTime:
                case OptionItem.A0_WakeUpComparator0_Register:
                case OptionItem.A0_WakeUpComparator1_Register:
                case OptionItem.A0_WakeUpComparator2_Register:
                case OptionItem.A0_WakeUpComparator3_Register:
                case OptionItem.ClockSetting:
                case OptionItem.SleepMode:
                case OptionItem.DualChannelMode:
                case OptionItem.DepthL:
                case OptionItem.DepthR:
                case OptionItem.TouchCalTime:
                case OptionItem.TempoShift:
                    // Options holding plain integer counts, times or register values.
                    return GetFileOption<int>(option);
                case OptionItem.Busy1Gating:
                    return GetFileOption<Busy1GatingType>(option);
                case OptionItem.CalTimesSel:
                    return GetFileOption<CalTimesSelType>(option);
                case OptionItem.ByteMode0:
                case OptionItem.ByteMode1:
                case OptionItem.ByteMode2:
                case OptionItem.ByteMode3:
                    return GetFileOption<ChannelModeType>(option);
                case OptionItem.CurrentTrim:
                    return GetFileOption<CurrentTrimType>(option);
                case OptionItem.CurrentTrimModule:
                    return GetFileOption<CurrentTrimModuleType>(option);
                case OptionItem.CurrentTrimParallel:
                    return GetFileOption<CurrentTrimOptionType>(option);
                case OptionItem.D64Off:
                    return GetFileOption<D64OffType>(option);
                case OptionItem.DcPath:
                    return GetFileOption<DcPathType>(option);
                case OptionItem.KeyInputDebounce:
                case OptionItem.BundlingDebounce:
                    return GetFileOption<DebounceType>(option);
                case OptionItem.Deglitch:
                    return GetFileOption<DeglitchLevelType>(option);
                case OptionItem.DopM8S4:
                    return GetFileOption<DopM8S4Type>(option);
                case OptionItem.DpolLoop:
                    return GetFileOption<DpolLoopType>(option);
                case OptionItem.ExtCrystalBackupDisable:
                case OptionItem.ExternalCrystalBackupOption:
                    return GetFileOption<ExternalCrystalOscillatorBackupDisableType>(option);
                case OptionItem.ExternalClockToInstClock:
                    return GetFileOption<ExternalClockToInstClockType>(option);
                case OptionItem.Cs25_video_diagnostics_ta_adc_data:
                case OptionItem.Cs25_video_diagnostics_ta_sound_data:
                case OptionItem.Dpc_s7RC1ResetValue:
                case OptionItem.Dpc_s7RC2ResetValue:
                    // These options hold text and are returned without conversion.
                    return GetFileOption<string>(option);
                case OptionItem.NYTrimTarget:
                    // Does not read the file. It returns the frequency resolved in the
                    // constructor, wrapped so that the text shows two decimal places.
                    return new DoubleResult(_frequency);
                case OptionItem.OscillatorClock:
                case OptionItem.OscFreqTarget:
                case OptionItem.OscFreqSetting:
                    return GetFileOption<OscillatorType>(option);
                case OptionItem.HysteresisLevel:
                    return GetFileOption<HysteresisLevelType>(option);
                case OptionItem.InstructionClock:
                    return GetFileOption<InstructionClockType>(option);
                case OptionItem.InternalFeedback:
                    return GetFileOption<InternalFeedbackType>(option);
                case OptionItem.Oppl:
                case OptionItem.RcOppl:
                    return GetFileOption<OpplType>(option);
                case OptionItem.IrCarry:
                    return GetFileOption<IrCarryType>(option);
                case OptionItem.IrFrequency:
                    return GetFileOption<IrFrequencyType>(option);
                case OptionItem.IrCurrent:
                    return GetFileOption<IrCurrentType>(option);
                case OptionItem.WriteEPROM_value:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.Pulsepolarity:
                    // Read as a plain bool, like Speed_up_wait_finish and the pack-bin flags
                    // further down.
                    return GetFileOption<bool>(option);
                case OptionItem.StepTable0:
                    // StepTable0, StepTable1 and both M8 mode-table options are all read as
                    // StepTableType.
                    return GetFileOption<StepTableType>(option);
                case OptionItem.StepTable1:
                    return GetFileOption<StepTableType>(option);
                case OptionItem.VddLevel:
                    return GetFileOption<VoltageType>(option);
                case OptionItem.LvrSetting:
                    // All five LVR setting variants share LvrType, while LvrSetting2 uses a
                    // separate LvrSettingType.
                    return GetFileOption<LvrType>(option);
                case OptionItem.LvrSettingCs:
                    return GetFileOption<LvrType>(option);
                case OptionItem.LvrSettingDpwm:
                    return GetFileOption<LvrType>(option);
                case OptionItem.LvrSettingDpower:
                    return GetFileOption<LvrType>(option);
                case OptionItem.LvrBandGapSetting:
                    return GetFileOption<LvrType>(option);
                case OptionItem.Bundling_Voltage_Alwayson_Option:
                    return GetFileOption<LvrAlwaysOnType>(option);
                case OptionItem.DetectVoltage:
                    return GetFileOption<VoltageType>(option);
                case OptionItem.LvrSetting2:
                    return GetFileOption<LvrSettingType>(option);
                case OptionItem.MatrixbTimes:
                    return GetFileOption<MatrixbType>(option);
                case OptionItem.Matrix_Combination:
                    return GetFileOption<MatrixCombinationType>(option);
                case OptionItem.MBugSetting:
                    return GetFileOption<MBugSettingType>(option);
                case OptionItem.MemoryPage:
                    return GetFileOption<MemoryPageType>(option);
                case OptionItem.Vec0:
                case OptionItem.Vec1:
                case OptionItem.Vch0:
                    return GetFileOption<RecoverSignalType>(option);
                case OptionItem.SLEEP_mcuinitial_3:
                    // This is the only option read as ushort; the neighbouring SLEEP entries are
                    // read as byte.
                    return GetFileOption<ushort>(option);
                case OptionItem.SLEEP_mcuinitial_1:
                    return GetFileOption<byte>(option);
                case OptionItem.SLEEP_mcuupdate_1:
                case OptionItem.SLEEP_mcuupdate_2:
                case OptionItem.SLEEP_mcuinitial_2:
                    return GetFileOption<byte>(option);
                case OptionItem.OKYSentence:
                    return GetFileOption<OKYSentenceType>(option);
                case OptionItem.OTPExist:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.OTPPin:
                    return GetFileOption<PinType>(option);
                case OptionItem.ADC0:
                case OptionItem.ADC1:
                    return GetFileOption<RecoverType>(option);
                case OptionItem.OT_green:
                case OptionItem.OT_red1:
                case OptionItem.OT_red2:
                case OptionItem.OT_red3:
                    return GetFileOption<OptType>(option);
                case OptionItem.OscillatorClockSetting:
                    return GetFileOption<OscillatorClockType>(option);
                case OptionItem.Current:
                    return GetFileOption<CurrentType>(option);
                case OptionItem.DetectVoltage0:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.PLLAuto:
                    return GetFileOption<PinType>(option);
                case OptionItem.ExTriggerError:
                    return GetFileOption<PinType>(option);
                case OptionItem.PlaySpeedFast:
                    return GetFileOption<PlaySpeedFastType>(option);
                case OptionItem.PONBPmosOn:
                    return GetFileOption<PonbPmosOnType>(option);
                case OptionItem.M8ModeTable:
                    return GetFileOption<StepTableType>(option);
                case OptionItem.M8ModeTableWithLvrFlag:
                    return GetFileOption<StepTableType>(option);
                case OptionItem.Midi314PullForSetting:
                    return GetFileOption<PullHighResistorType>(option);
                case OptionItem.PowerOnSentence:
                    return GetFileOption<PowerOnSentenceType>(option);
                case OptionItem.Cs25_verion_detect:
                    return GetFileOption<string>(option);
                case OptionItem.Soft_Vibration:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.PullHighLow:
                    return GetFileOption<PtrType>(option);
                case OptionItem.PullHighResistorDetect:
                    return GetFileOption<PullHighResistorType>(option);
                case OptionItem.PushPullOutputVolume:
                    return GetFileOption<PushPullOutputVolumeType>(option);
                case OptionItem.PushPullRampUpDownSpeed:
                    return GetFileOption<PushPullRampUpDownSpeedType>(option);
                case OptionItem.PWMType:
                    return GetFileOption<PWMTypes>(option);
                case OptionItem.FL2Pulse:
                    return GetFileOption<Decibel>(option);
                case OptionItem.FL2Freq:
                    return GetFileOption<FrequencyType>(option);
                case OptionItem.MIDI_End_Action:
                    return GetFileOption<PlayEndType>(option);
                case OptionItem.VoiceOutput:
                    return GetFileOption<VoiceOutputType>(option);
                case OptionItem.ADC_Flash_Dynamic:
                    return GetFileOption<FlashDynamicType>(option);
                case OptionItem.K11_Operate0:
                case OptionItem.K11_Operate1:
                    return GetFileOption<RecoverSignalType>(option);
                case OptionItem.R25K_ResistorPin:
                    return GetFileOption<PullHighResistorType>(option);
                case OptionItem.RegulatorPWM:
                    return GetFileOption<PWMTypes>(option);
                case OptionItem.Ada_SpecialPinOption:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.VolumeLevel:
                case OptionItem.VolumeLevels:
                    return GetFileOption<VolumeType>(option);
                case OptionItem.VolumeOutputPin:
                    return GetFileOption<PinType>(option);
                case OptionItem.PMPinTrimOffset:
                    // Uses the TrimOffset alias from the Core options namespace, the same type the
                    // constructor reads from the coder settings.
                    return GetFileOption<TrimOffset>(option);
                case OptionItem.DopSetting:
                    return GetFileOption<RandomRcType>(option);
                case OptionItem.CurrentSetting:
                    return GetFileOption<ReadOutputDataType>(option);
                case OptionItem.Alarm_sens_threshold:
                    return GetFileOption<long>(option);
                case OptionItem.RegulatorPin:
                    return GetFileOption<PullHighResistorType>(option);
                case OptionItem.WakeupTypeSetting:
                    return GetFileOption<ScanModeType>(option);
                case OptionItem.Scqio_M8S5F0:
                    return GetFileOption<ScQioType>(option);
                case OptionItem.SencentenceSwitchMode:
                    return GetFileOption<SentencesModeType>(option);
                case OptionItem.NY3RS22SensOpt:
                    return GetFileOption<SensOptType>(option);
                case OptionItem.ClockStabilityTimeOption:
                    return GetFileOption<StartupClockType>(option);
                case OptionItem.Speed_up_wait_finish:
                    return GetFileOption<bool>(option);
                case OptionItem.SPI_CLK:
                    return GetFileOption<TimeBaseType>(option);
                case OptionItem.Timer_enable:
                    return GetFileOption<Timer0SourceType>(option);
                case OptionItem.TriggerKeyEnvelopeOperation:
                    return GetFileOption<EnvelopeLengthType>(option);
                case OptionItem.TriggerKeyPatchSetting:
                    return GetFileOption<PatchSettingType>(option);
                case OptionItem.TriggerMidiInitialTime:
                    return GetFileOption<EnvelopeLengthType>(option);
                case OptionItem.TriggerMidiPatchSetting:
                    return GetFileOption<PatchSettingType>(option);
                case OptionItem.BundlingTouchWakeupMode:
                    return GetFileOption<TouchKeyDetectionType>(option);
                case OptionItem.TouchWakeUpEnable:
                    return GetFileOption<TouchWakeUpType>(option);
                case OptionItem.TurnOnTime:
                    return GetFileOption<TScanFrequencyType>(option);
                case OptionItem.KeyPriority:
                    return GetFileOption<KeyPriorityType>(option);
                case OptionItem.Detect_fastVdd_delay_time:
                    return GetFileOption<long>(option);
                case OptionItem.VDDSource:
                    return GetFileOption<VDDSourceType>(option);
                case OptionItem.VolumeNewModeOption:
                    return GetFileOption<BitType>(option);
                case OptionItem.VoiceOutputTrigger:
                    return GetFileOption<VoiceOutputType>(option);
                case OptionItem.ByteMode:
                    // ByteMode alone is read as VoltageType, while ByteMode0 to ByteMode3 use
                    // ChannelModeType.
                    return GetFileOption<VoltageType>(option);
                case OptionItem.PullDownResistorPPEnable:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.WDTEvent:
                    return GetFileOption<WDTEventType>(option);
                // The project information and notes of the report read these.
                case OptionItem.AsmVersion:
                case OptionItem.AsmToolVersion:
                case OptionItem.PI_0_AsmToolVersion:
                case OptionItem.FileChecksum:
                    return GetFileOption<string>(option);
                case OptionItem.UsedRom:
                case OptionItem.ExpandUsedRom:
                case OptionItem.RecommendedUsedRom:
                    // ROM usage figures are read as long values from the file, independent of the
                    // settable UsedRom property.
                    return GetFileOption<long>(option);
                case OptionItem.Frequency:
                    return GetFileOption<double>(option);
                case OptionItem.Voltage:
                    return GetFileOption<VoltageType>(option);
                case OptionItem.PackageTestMode:
                case OptionItem.QSpeech_Oky1Select:
                case OptionItem.QSpeech_Oky2Select:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.IS_PACK_BIN:
                case OptionItem.IS_NX1EF:
                    return GetFileOption<bool>(option);
                case OptionItem.PackageTestMode_InputPin:
                case OptionItem.PackageTestMode_OutputPin:
                case OptionItem.ExternalClockInputPin:
                case OptionItem.ExternalReset:
                case OptionItem.QSpeech_Oky1SelectKey:
                case OptionItem.QSpeech_Oky2SelectKey:
                    return GetFileOption<PinType>(option);
                // Reached by every option not mapped above, including ones whose value type might
                // already be known to the file.
                default:
                    throw new UndefineOptionItemException(option);
            }
        }

        /// <summary>
        /// The first call builds the pin list and stores it, and later calls return that same list
        /// instance. A null result from GetPinsFromFile would cause a rebuild on the next call.
        /// </summary>
        public IList<IPinWarp> GetPins()
        {
            return _pins ?? (_pins = GetPinsFromFile());
        }

        /// <summary>
        /// The checks run in order and the first match wins. An OtpId in the coder settings applies
        /// only to OTP builds. Next, a non-mask chip uses its own OTP part number when the document
        /// type is the default or the build is OTP. Otherwise the choice is left to
        /// BinFileManager.RecommendedOtp. Example: a non-mask chip in an OTP build with no
        /// configured OtpId gets Chip.OtpPN.
        /// </summary>
        public OtpId GetRecommendedOtp()
        {
            if (_config.NYCoderSetting?.OtpId != null &&
                _config.BuildType == BuildType.Otp)
            {
                return _config.NYCoderSetting.OtpId.Value;
            }
            // A mask chip skips both chip-number branches and reaches the manager fallback, unless
            // the first check already returned.
            if (_config.DocType == default(DocType) &&
                !BinFile.Chip.IsMaskChip)
            {
                return BinFile.Chip.OtpPN;
            }
            if (_config.BuildType == BuildType.Otp &&
                !BinFile.Chip.IsMaskChip)
            {
                return BinFile.Chip.OtpPN;
            }
            return BinFileManager.RecommendedOtp(BinFile);
        }

        /// <summary>
        /// Memoises the private generic GetSentences for each mode and table pair. Empty results
        /// are cached as well, so a mode or table missing from the file is looked up only once, and
        /// repeated calls return the same list instance.
        /// </summary>
        public IList<ISectionItem> GetSentences(SentencesModeType mode, StepTableType table)
        {
            if (!_sentenceMap.ContainsKey(mode))
            {
                _sentenceMap[mode] = new Dictionary<StepTableType, IList<ISectionItem>>();
            }
            if (!_sentenceMap[mode].ContainsKey(table))
            {
                _sentenceMap[mode][table] = GetSentences<IStep>(mode, table);
            }
            return _sentenceMap[mode][table];
        }

        public ChipSeries GetSeries()
        {
            return _file.Chip.ChipSeries;
        }

        public virtual IList<ISectionItem> GetSpiActionSection()
        {
            return GetSection<SpiActionSection>();
        }

        /// <summary>
        /// This and the other SPI resource getters return a new empty list on every call in the
        /// base class; subclasses override them to supply real content.
        /// </summary>
        public virtual List<ISectionItem> GetSpiResourceCvrSection()
        {
            return new List<ISectionItem>();
        }

        public virtual List<ISectionItem> GetSpiResourceLedStringSection()
        {
            return new List<ISectionItem>();
        }

        public virtual List<ISectionItem> GetSpiResourceRecordSection()
        {
            return new List<ISectionItem>();
        }

        public virtual IList<ISectionItem> GetSpiResourceSection()
        {
            return new List<ISectionItem>();
        }

        public virtual List<ISectionItem> GetSpiResourceVoiceTagSection()
        {
            return new List<ISectionItem>();
        }

        public virtual IList<ISectionItem> GetVoiceSection()
        {
            return GetSection<NY3VoiceSection>();
        }

        #endregion

        #region protected helper methods

        /// <summary>
        /// An override in the coder settings takes priority over the file. Its boxed value is cast
        /// straight to T, which throws InvalidCastException if the stored type differs, for example
        /// an int stored where SwitchType is requested. The override's index and description are
        /// carried into the result.
        /// </summary>
        protected ITypeResult<T> GetFileOption<T>(OptionItem option)
        {
            object value;
            int index;
            string desc;
            if (_config.NYCoderSetting != null &&
                _config.NYCoderSetting.OptionOverride != null &&
                _config.NYCoderSetting.OptionOverride.Override(option, out value, out index, out desc))
            {
                return new TypeResult<T>((T) value, index, desc);
            }

            // When the constructor received an OtpId, the lookup is keyed by it as well as by the
            // option; otherwise the general lookup is used. Either path returns null when the file
            // has no value for the option.
            if ((int)_otp != -1)
            {
                Option<T> result;
                if (_file.TryGetOption(option, _otp, out result))
                {
                    return new Result<T>(result);
                }
                return null;
            }
            else
            {
                Option<T> result;
                if (_file.TryGetOption(option, out result))
                {
                    return new Result<T>(result);
                }
                return null;
            }

        }

        /// <summary>
        /// Creates one pin wrapper for each pin the file enumerates, in the file's order. The
        /// factory is chosen by chip family and receives this wrapper, so each pin can read options
        /// back through it.
        /// </summary>
        protected virtual List<IPinWarp> GetPinsFromFile()
        {
            IEnumerable<KeyValuePair<PinType, IOption>> kvs = _file.GetPins<KeyValuePair<PinType, IOption>>();
            List<IPinWarp> list = new List<IPinWarp>();
            foreach (var kv in kvs)
            {
                list.Add(PinWarpFactory.Get(this, _file.Chip.ChipFamily, kv.Key, kv.Value));
            }
            return list;
        }

        protected virtual List<ISectionItem> GetSection<T>()
        {
            // Each section is boxed through object and cast to IOption, so a section type T whose
            // items do not implement IOption throws InvalidCastException here. Every call builds a
            // new list.
            return _file.GetSections<T>().Select(section => new SectionItem((IOption)(object)section)).Cast<ISectionItem>().ToList();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Looks up the file's sentence map by mode and then by table, and returns an empty list as
        /// soon as either key is missing. Otherwise each step is wrapped in a StepItem that records
        /// the mode and table it came from.
        /// </summary>
        private IList<ISectionItem> GetSentences<T>(SentencesModeType mode, StepTableType table)
        {
            List<ISectionItem> l = new List<ISectionItem>();
            var map = _file.GetSentences<T>();
            if (!map.ContainsKey(mode))
            {
                return l;
            }
            var item = map[mode];
            if (!item.ContainsKey(table))
            {
                return l;
            }
            var list = item[table];
            // The steps are copied into a new list, so changes to the returned list do not affect
            // the file's own map.
            l.AddRange(list.Select(step => step as IOption).Select(op => new StepItem(op, mode, table)));
            return l;
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Pairs a voltage enum, used for display text, with a separate raw integer, used for the
        /// value and the hex text.
        /// </summary>
        private class VddResult : ITypeResult<VoltageType>
        {
            private readonly int _value;
            private readonly VoltageType _vdd;

            public VddResult(VoltageType vdd, int value)
            {
                _vdd = vdd;
                _value = value;
            }

            public VoltageType Value
            {
                get { return _vdd; }
            }

            #region IResult members

            public string GetRawText()
            {
                // Lowercase hex without a prefix, so a value of 26 gives "1a".
                return string.Format("{0:x}", _value);
            }

            public string GetText()
            {
                return _vdd.GetDescription();
            }

            public int GetValue()
            {
                return _value;
            }

            #endregion
        }

        /// <summary>
        /// Carries a double with a two-decimal display text and integer views of the value. The
        /// text is fixed at construction, and the integer views truncate toward zero.
        /// </summary>
        private class DoubleResult : ITypeResult<double>
        {
            private readonly string _text;

            public DoubleResult(double value)
            {
                // Formats with the current culture, so 3.14159 becomes "3.14" or "3,14" depending
                // on the culture's decimal separator.
                _text = $"{value:0.00}";
                Value = value;
            }

            #region IResult members

            public double Value { get; }

            public string GetRawText()
            {
                // The fraction is dropped by truncation, not rounding: 7.9 gives "7" and -7.9
                // gives "-7".
                return ((int)Value).ToString();
            }

            public string GetText()
            {
                return _text;
            }

            /// <summary>
            /// Uses the same truncation as GetRawText, so a frequency of 7.9 is reported as the
            /// integer 7.
            /// </summary>
            public int GetValue()
            {
                return (int)Value;
            }

            #endregion
        }

        #endregion
    }
}
