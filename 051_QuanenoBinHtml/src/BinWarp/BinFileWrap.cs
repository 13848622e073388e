/*
 * Wraps a loaded binary file and its configuration so report-building code can query file
 * metadata, typed option values, pins, sections and sentences through one object. The constructor
 * copies display strings out of the file and resolves the effective source frequency and trim
 * percentage. It reads the file option through GetFileOption, so the configuration and OTP
 * selection must already be stored when it does. GetOption maps each OptionItem to the value type
 * it is stored as and hands it to GetFileOption. GetFileOption tries a configured override first,
 * then an OTP-specific or OTP-less file lookup. Pins and sentences are built on first request and
 * cached in instance fields, while sections are rebuilt on every call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Factories;
using Quaneno.Bin.Html.Util;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Html.BinWarp
{
    /// <summary>
    /// Binfile俘墌嚑奀裔糰橤]苀簭陚鼦隦V珰
    /// 霙曅匟PDF locksite粺偫亃樦L_尨偫隦]埧辉Π}
    /// </summary>
    internal class BinFileWrap : IBinFileWrap, IGetOptionable
    {
        /// <summary>
        /// Build and coder settings. GetFileOption consults their option override before the file,
        /// and GetRecommendedOtp reads the build and document types from them.
        /// </summary>
        private readonly ConfigData _config;

        /// <summary>
        /// The wrapped file; metadata properties, option lookups, pins, sections and sentences are
        /// all read through it.
        /// </summary>
        private readonly IBinFile _file;

        /// <summary>
        /// Effective source frequency that GetOption returns for HOT_5V_SOURCE_FRQ. It is fixed in
        /// the constructor from either the configured or the file frequency, scaled by the trim
        /// offset factor as traced there.
        /// </summary>
        private readonly double _frequency;

        /// <summary>
        /// -1 marks "no OTP given". While it holds, GetFileOption uses the OTP-less file lookup.
        /// The initializer means the constructor only has to replace it when a value is passed.
        /// </summary>
        private readonly OtpId _otp = (OtpId)(-1);

        /// <summary>
        /// Sentence lists keyed by mode, then by step table. The public GetSentences fills it
        /// lazily, so each pair is read from the file at most once per wrapper.
        /// </summary>
        private readonly Dictionary<SentencesModeType, Dictionary<StepTableType, IList<ISectionItem>>> _sentenceMap = new Dictionary<SentencesModeType, Dictionary<StepTableType, IList<ISectionItem>>>();

        /// <summary>
        /// Pin list cache; null until GetPins first runs.
        /// </summary>
        private IList<IPinWarp> _pins;

        /// <summary>
        /// Copies display values from the file, applies the configured client override, then
        /// resolves frequency and trim percentage. A null otpid leaves the -1 marker in place.
        /// </summary>
        public BinFileWrap(IBinFile binfile, ConfigData config, OtpId? otpid)
        {
            // Set before the GetFileOption call further down, because that call picks between the
            // OTP-specific and OTP-less lookup by this field.
            if (otpid.HasValue)
            {
                this._otp = otpid.Value;
            }
            _file = binfile;
            _config = config;

            // "#,#" with the invariant culture groups thousands with commas, e.g. 1234567 gives
            // "1,234,567 bytes". With this pattern a size of zero produces no digits, so the text
            // is just " bytes".
            FileSize = binfile.FileSize.ToString("#,#", CultureInfo.InvariantCulture) + " bytes";
            ToolVersion = binfile.ApplicationVersion.MainVersion;
            // Joins the four version parts without padding, e.g. Major 1, Minor 40, Build 29,
            // Revision 0 gives "1.40 [Build: 29.0]".
            ToolVerInternal = binfile.ApplicationVersion.Major + "." + binfile.ApplicationVersion.Minor + " [Build: " + binfile.ApplicationVersion.Build + "." + binfile.ApplicationVersion.Revision + "]";
            Client = binfile.Client;

            // A non-empty ForceClientName replaces the client read from the file; null or empty
            // keeps the file value.
            if (!string.IsNullOrEmpty(config?.ForceClientName))
            {
                Client = config.ForceClientName;
            }

            // 0.0 stands for "no configured frequency" and stays so when NYCoderSetting is null.
            this._frequency = 0.0;

            // Without coder settings the offset stays Disable, and that is the value
            // TrimOffsetConverter receives below.
            TrimOffset offset = TrimOffset.Disable;
            if (config.NYCoderSetting != null)
            {
                this._frequency = config.NYCoderSetting.Frequency;
                offset = config.NYCoderSetting.TrimOffset;
            }

            // The default 1.0 survives when the file has no source frequency option. In that case
            // the configured frequency is also kept unscaled.
            TrimPercentage = 1.0;
            // Read through GetFileOption rather than GetOption, because GetOption would return
            // _frequency, which is still being computed here. The result can come from an option
            // override as well as from the file.
            ITypeResult<double> sourceFre = GetFileOption<double>(OptionItem.HOT_5V_SOURCE_FRQ);

            //³]₯Query}霄C偯蘧頍N@當諉
            if (sourceFre != null && Math.Abs(this._frequency) < 0.1)
            {
                // A configured frequency below 0.1 in magnitude counts as unset. The file
                // frequency is then used as is, and only the trim percentage carries the offset
                // factor. For example, file 4.0 with factor 0.98 gives frequency 4.0 and
                // TrimPercentage 0.98.
                this._frequency = sourceFre.Value;
                TrimPercentage *= TrimOffsetConverter.ConvertToDouble(offset);
            }
            else if (sourceFre != null)
            {
                // With a configured frequency, the offset factor scales that frequency, and
                // TrimPercentage becomes its ratio to the file frequency. For example, configured
                // 3.8, factor 1.0 and file 4.0 give frequency 3.8 and TrimPercentage 0.95. The
                // division is floating-point, so a zero file frequency yields infinity or NaN
                // instead of an exception.
                var binSourceF = sourceFre.Value;
                this._frequency *= TrimOffsetConverter.ConvertToDouble(offset);
                TrimPercentage = this._frequency / binSourceF;
            }
        }

        /// <summary>
        /// Exposes the wrapped file itself, so callers can reach members this wrapper does not
        /// forward.
        /// </summary>
        public IBinFile BinFile => _file;

        /// <summary>
        /// Gets the check sum.
        /// </summary>
        public string CheckSum => _file.Checksum;

        /// <summary>
        /// Gets the client.
        /// </summary>
        public string Client { get; }

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        public string FileName => _file.FileName;

        /// <summary>
        /// Gets the size of the file.
        /// </summary>
        public string FileSize { get; }

        /// <summary>
        /// Gets the name of the ic.
        /// </summary>
        public string IcName => _file.Chip.ChipName;

        public bool IsSupportOtp => _file.IsSupportOtp;

        public bool IsSupportRollingCode => _file.IsSupportRollingCode;

        /// <summary>
        /// Gets the licences.
        /// </summary>
        public IEnumerable<QuanenoLicense> Licenses => BinFile.LicenseInformation ?? Enumerable.Empty<QuanenoLicense>();

        /// <summary>
        /// Gets the source frecuncy.
        /// </summary>
        public double SourceFrequecny
        {
            get
            {
                // Returns the plain file (or overridden) value, not the constructor-adjusted
                // _frequency that GetOption returns for the same item; 0.0 when the option is
                // absent.
                return this.GetFileOption<double>(OptionItem.HOT_5V_SOURCE_FRQ)?.Value ?? 0.0;
            }
        }

        /// <summary>
        /// Gets the name of the tool.
        /// </summary>
        public string ToolName => _file.ApplicationName;

        /// <summary>
        /// iTra臐L傅esS絜蝻歭HT拸侮首≧L肇L览嚑X璣T獈DHTタ
        /// 蝻劄T拸侮代薎鷵1.40.29.00[Major.Minor.Build.Revision]
        /// </summary>
        public string ToolVerInternal { get; }

        /// <summary>
        /// iTra臐L傅esS絜蝻imm HTタ
        /// 蝻劄T拸侮首1.40
        /// </summary>
        public string ToolVersion { get; }

        /// <summary>
        /// Gets the trim percentage.
        /// </summary>
        public double TrimPercentage { get; }

        /// <summary>
        /// ChipUSED誇HTタ
        /// 蝻劄T拸侮代 100.26.02.02
        /// </summary>
        public string UsedRom { get; set; }

        /// <summary>
        /// Gets the chip.
        /// </summary>
        /// <returns></returns>
        public Chip GetChip()
        {
            return _file.Chip;
        }

        /// <summary>
        /// Base wrappers expose no extended options and return null for every item; derived classes
        /// may override this.
        /// </summary>
        public virtual IResult GetExtOption(ExtOptionItem option)
        {
            return null;
        }

        /// <summary>
        /// Gets the melody section.
        /// </summary>
        public virtual IList<ISectionItem> GetMelodySection()
        {
            // Wraps each MIDI section from the file as a SectionItem through GetSection, building
            // a fresh list per call.
            return this.GetSection<MidiSection>();
        }

        /// <summary>
        /// Gets the mute section.
        /// </summary>
        public virtual IList<ISectionItem> GetMuteSection()
        {
            return this.GetSection<MuteSection>();
        }

        /// <summary>
        /// Chooses, per option, the type argument GetFileOption is called with. That type has to
        /// match how the value is stored, since an override value is cast to it directly. Returns
        /// null when neither override nor file has the option, and throws
        /// UndefineOptionItemException for items with no case.
        /// </summary>
        public virtual IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                #region enum

                // STEP_TABLE is read as ActiveHlbType, whereas HLB0, HLB1 and the scan sentence
                // items further down use StepTableType.
                case OptionItem.STEP_TABLE:
                    return GetFileOption<ActiveHlbType>(option);
                case OptionItem.PAGE_CLEAR_HLB:
                case OptionItem.WDT_ENABLE:
                case OptionItem.PAGE_CLEAR_BANK:
                case OptionItem.SCAN_SHIFT_REG_1:
                case OptionItem.SCAN_SHIFT_REG_2:
                case OptionItem.SCAN_SHIFT_REG_3:
                case OptionItem.ES_OUTPUT_MODE_1:
                case OptionItem.ES_OUTPUT_MODE_2:
                case OptionItem.ES_OUTPUT_MODE_3:
                case OptionItem.ANODRV_SHUTDOWN:
                case OptionItem.ENABLE_TWO_TUNE:
                case OptionItem.ES_ENABLE:
                case OptionItem.ES_UPDATE_POINTER:
                case OptionItem.ANODRV_2DRIVER:
                case OptionItem.FADING_ENANBLE:
                case OptionItem.ANODRV_OUTPUT_DECAY:
                case OptionItem.IC_MODE:
                case OptionItem.SEND_MIDI_TO_IO:
                case OptionItem.READ_MIDI_FROM_IO:
                case OptionItem.READ_AD_FROM_IO:
                case OptionItem.RECEIVE_MIDI_FROM_IO:
                case OptionItem.TWO_TONE_SEL_IO:
                case OptionItem.TWO_TONE_MODE:
                case OptionItem.FADE_OUTPUT_IO:
                case OptionItem.DECAY_SHIFT:
                case OptionItem.POWERON_KEEP:
                case OptionItem.PORT_MODE_1:
                case OptionItem.PORT_MODE_2:
                case OptionItem.PORT_MODE_3:
                case OptionItem.PORT_MODE_4:
                case OptionItem.PORT_MODE_5:
                case OptionItem.PORT_MODE_6:
                case OptionItem.IR_INTERFACE_ENABLE:
                case OptionItem.IR_INTERFACE_TOUCH_KEY:
                case OptionItem.TWO_TONE_WITH_VOLUME:
                case OptionItem.TWO_TONE_WITH_TOUCH_KEY:
                case OptionItem.AUTO_PLAY_ENABLE:
                case OptionItem.TIMER_PLAY_ENABLE:
                case OptionItem.KEY_CONTINUITY_MODULE:
                case OptionItem.STOP_PLAY_WHEN_KEY_IN:
                case OptionItem.REPLAY_WHE_KEY_IN:
                case OptionItem.PORT_63:
                case OptionItem.REG_CTRL_INSTPTR:
                case OptionItem.REG_CTRL_TEMPO:
                case OptionItem.PITCH_SHIFTING_ENABLE:
                case OptionItem.SIMULTANEOUS_8_NOTE:
                case OptionItem.HYSTERESIS_DETECTION_ENABLE:
                case OptionItem.HOT_5V_ENABLE:
                case OptionItem.READ_FLASH_ENABLE:
                case OptionItem.PAGE_CLEAR_REG:
                case OptionItem.INVERT_ANODRV_OUTPUT:
                case OptionItem.MULTILINK_ENABLE:
                case OptionItem.READ_FLASH_BYTE_MODE:
                case OptionItem.STACK_ERROR_RESET:
                case OptionItem.ANODRV_5V_ENABLE:
                case OptionItem.ANODRV_3V_ENABLE:
                case OptionItem.ANODRV_AUTO_DECAY:
                case OptionItem.ANODRV_DECAY_ALWAYS_ON:
                case OptionItem.ANODRV_3V_FADE:
                case OptionItem.ANODRV_USE_3V_REGULATOR:
                case OptionItem.ANODRV_2_TUNE_VOLTAGE_RISE:
                case OptionItem.ANODRV_ENABLE_LARGE_PRE_AMP:
                case OptionItem.RECOVER_SIGNAL_TBCK_ENABLE:
                case OptionItem.CURRENT_TRIM_ENABLE:
                case OptionItem.DEGLITCH_ENABLE:
                case OptionItem.RING_RC_ENABLE:
                case OptionItem.CHIP_PUSHPULL_OPPL_ENABLE:
                case OptionItem.LVR_REDUCE_LEVEL:
                case OptionItem.LVR_PROTECTED_ENABLE:
                case OptionItem.LVR_ALWAYS_ON_ENABLE:
                case OptionItem.PULSE_OUT_ENABLE:
                case OptionItem.CHIP_PONPMOS_ON_ENABLE:
                case OptionItem.STACK_ERROR_RESET_ENABLE:
                case OptionItem.WDT_ENABLE_NO_SLEEP:
                case OptionItem.WDT_ENABLE_SLEEP:
                case OptionItem.NISP_ON_OFF:
                case OptionItem.PAGE_CLEAR:
                case OptionItem.READ_NEXT_ENABLE:
                case OptionItem.REPEAT_STALL_ENABLE:
                case OptionItem.PWR_RST_KEEP:
                case OptionItem.TSCAN_ENABLE:
                    // Every item in the preceding fall-through group is read as an on/off
                    // SwitchType.
                    return GetFileOption<SwitchType>(option);
                //pin case
                case OptionItem.NISP_CURRENT_MODULE:
                case OptionItem.NISP_VOLTAGE_MODULE:
                case OptionItem.KEY_LOCK_OUTPUT:
                case OptionItem.KEY_LOCK_INPUT:
                case OptionItem.TIMER_EXT_PIN:
                case OptionItem.OPTREMOTE_INTERFACE:
                case OptionItem.RECOVER_CLK_IN_PIN:
                case OptionItem.RECOVER_SIGNAL_IN_PIN:
                case OptionItem.RECOVER_SIGNAL_OUT_PIN:
                case OptionItem.RECOVER_SIGNAL_TBCK_OUTPUT_PIN:
                case OptionItem.RECOVER_CLK_OUT_PIN:
                case OptionItem.READ_SPI_PIN:
                case OptionItem.READ_AD_PIN:
                case OptionItem.EXT_PWM_1:
                case OptionItem.EXT_PWM_2:
                case OptionItem.HOT_5V_SOURCE_PIN:
                case OptionItem.CHIP_HYS_PIN:
                case OptionItem.CHIP_LVR_PIN:
                case OptionItem.CHIP_VSENS_IO:
                case OptionItem.MULTILINK_IO:
                case OptionItem.READ_DATA_PIN:
                case OptionItem.READ_CLK_PIN:
                case OptionItem.SEND_DATA_PIN:
                case OptionItem.SEND_CLK_PIN:
                    // Pin assignment items in this group resolve to PinType values.
                    return GetFileOption<PinType>(option);
                //time case
                case OptionItem.NISP_OP_TIME:
                case OptionItem.NISP_RETRUN_TIME:
                case OptionItem.SENTENCE_END_TIMEOUT_TIME:
                case OptionItem.STOP_PLAYONE_KEY_TIME:
                case OptionItem.REPEAT_DO_TIME:
                case OptionItem.SCAN_INTERVAL_TIME:
                case OptionItem.KEYIN_CUMULATE_TIME:
                case OptionItem.KEY_REPEAT_TIME:
                case OptionItem.INIT_RST_KEYIN_TIME:
                case OptionItem.WAKE_UP_TIME:
                    // Timing items in this group are read as TimeType.
                    return GetFileOption<TimeType>(option);
                //int case
                case OptionItem.SCAN_1BTYE_COUNT:
                case OptionItem.SCAN_2BTYE_COUNT:
                case OptionItem.READ_DATA_INTERVAL_TIME:
                case OptionItem.HOT_5V_DEGLICHING_CYCLE:
                case OptionItem.ANODRV_FADING_RATE:
                case OptionItem.ANODRV_DECAY_RATE:
                case OptionItem.ANODRV_REGULATOR_VOLTAGE:
                case OptionItem.ANODRV_REGULATOR_UNIT_SIZE:
                case OptionItem.ANODRV_PRE_AMP_UNIT_SIZE:
                case OptionItem.RECOVER_SIGNAL_TIME:
                case OptionItem.LARGE_RC_CALIBRATION_FREQUENCY:
                case OptionItem.LVR_SIGNAL_TIME:
                case OptionItem.RANDOM_RC_FREQUENCY:
                case OptionItem.RING_RC_SET_TIME:
                case OptionItem.CHIP_PUSHPULL_RAMP_CONTROL:
                case OptionItem.CHIP_PUSHPULL_OUTPUT_VOLTAGE:
                case OptionItem.USER_CLKDEC_HZ:
                case OptionItem.LVR_ALWAYS_ON_VOLTAGE_LEVEL:
                case OptionItem.SENS_DET_TIME:
                case OptionItem.EXT_SENS_DET_TIME:
                case OptionItem.RING_RC_FREQUENCY_MSB:
                case OptionItem.RING_RC_BIAS:
                case OptionItem.ADC_SETTING:
                case OptionItem.VBG_ADJ:
                case OptionItem.CHIP_LVR_LEVEL:
                case OptionItem.CHIP_HIGH_LVR_LEVEL:
                case OptionItem.IO_SINK_CURRENT_SELECT:
                case OptionItem.SPI_HEADER:
                case OptionItem.LARGE_RC_FDSEL:
                    // Items in this group are plain integers, returned without any enum mapping.
                    return GetFileOption<int>(option);
                case OptionItem.ANODRV_BUSY_1_GATING:
                    return GetFileOption<Busy1GatingType>(option);
                case OptionItem.SOURCE_TRIM:
                    return GetFileOption<CalTimesSelType>(option);
                case OptionItem.INPUT_SIGNAL_A:
                case OptionItem.INPUT_SIGNAL_B:
                case OptionItem.INTERNAL_OSC_SIGNAL_PLACE_A:
                case OptionItem.INTERNAL_OSC_SIGNAL_PLACE_B:
                    return GetFileOption<ChannelModeType>(option);
                case OptionItem.HOT_5V_SOURCE_CURRENT_TRIM:
                    return GetFileOption<CurrentTrimType>(option);
                case OptionItem.LARGE_RC_CALIBRATION_CURRENT:
                    return this.GetFileOption<CurrentTrimModuleType>(option);
                case OptionItem.LARGE_RC_CALIBRATION_CURRENT_TRIM:
                    return GetFileOption<CurrentTrimOptionType>(option);
                case OptionItem.D64_OFF:
                    return GetFileOption<D64OffType>(option);
                case OptionItem.DCPATH:
                    return GetFileOption<DcPathType>(option);
                case OptionItem.DEBOUNCE_CONTROL:
                case OptionItem.KEY_DEBOUNCE:
                    return GetFileOption<DebounceType>(option);
                case OptionItem.DEGLITCH_LEVEL:
                    return GetFileOption<DeglitchLevelType>(option);
                case OptionItem.DOPM8S4:
                    return GetFileOption<DopM8S4Type>(option);
                case OptionItem.DPOLLOOP:
                    return GetFileOption<DpolLoopType>(option);
                case OptionItem.WDT_BACKUP_ENELXT:
                    return GetFileOption<ElxtBackupDisableType>(option);
                case OptionItem.MIDI_CLOCK_SOURCE_SEL:
                    return GetFileOption<ExternalClockToInstClockType>(option);
                case OptionItem.EXT_PWM_1_DIVIDE:
                case OptionItem.EXT_PWM_2_DIVIDE:
                case OptionItem.VOICE_800BAUD_HEADER_SIZE:
                case OptionItem.VOICE_2400BAUD_HEADER_SIZE:
                    // These items are returned as strings without conversion.
                    return GetFileOption<string>(option);
                case OptionItem.HOT_5V_SOURCE_FRQ:
                    // The only case not read through GetFileOption. It returns the frequency
                    // computed once in the constructor, wrapped in DoubleResult for its text and
                    // integer forms.
                    return new DoubleResult(this._frequency);
                case OptionItem.ILRC_TOLERANCE_SEL:
                case OptionItem.ILRC_FREQUENCY:
                case OptionItem.ILRC_SOURCE_BAUD_RATE_TOLERANCE_SEL:
                    return GetFileOption<OscillatorType>(option);
                case OptionItem.CHIP_HYS_TIMING:
                    return GetFileOption<HysteresisLevelType>(option);
                case OptionItem.SPIR_RATE_TUNING:
                    return GetFileOption<InstructionClockType>(option);
                case OptionItem.INTERNAL_FEEDBACK:
                    return GetFileOption<InternalFeedbackType>(option);
                case OptionItem.HT_OPPUSH:
                case OptionItem.HT_OPPULL:
                    return GetFileOption<OpplType>(option);
                case OptionItem.IR_INTERFACE_CARRIER_MODULE:
                    return this.GetFileOption<IrCarryType>(option);
                case OptionItem.XFREQ_SEL:
                    return this.GetFileOption<IrFrequencyType>(option);
                case OptionItem.IR_XFREQ:
                    return this.GetFileOption<IrCurrentType>(option);
                case OptionItem.RING_RC_CALIBRATION_SELECT:
                case OptionItem.EN_DECAY_ALCON:
                    // These two items are read as bool rather than as SwitchType.
                    return this.GetFileOption<bool>(option);
                // These four items share StepTableType, the same type that keys the sentence cache
                // in GetSentences.
                case OptionItem.HLB0:
                case OptionItem.HLB1:
                case OptionItem.SCAN_SENTENCE_SIGNAL:
                case OptionItem.SCAN_SENTENCE_KEY_NOT_IN:
                    return GetFileOption<StepTableType>(option);
                case OptionItem.VPP:
                case OptionItem.LARGE_RC_CALIBRATION_VOLTAGE:
                case OptionItem.VOICE_ROM_TYPE:
                    return this.GetFileOption<VoltageType>(option);
                case OptionItem.CHIP_LVAD_THRESHOLD:
                case OptionItem.CHIP_BG_LEVEL:
                case OptionItem.CHIP_BG_1V_TARGET:
                case OptionItem.CHIP_BG_1V_BEST:
                case OptionItem.CHIP_BG_ADT_TARGET:
                    return this.GetFileOption<LvrType>(option);
                case OptionItem.LVR_ALWAYS_ON_LINE_TWO_BYTE_ENABLE:
                    return this.GetFileOption<LvrAlwaysOnType>(option);
                case OptionItem.LVR_SETTING:
                    return this.GetFileOption<LvrSettingType>(option);
                case OptionItem.ADC_M_LSB_SETTING:
                    return this.GetFileOption<MatrixbType>(option);
                case OptionItem.MATRIX_COMB_SELECTION:
                    return this.GetFileOption<MatrixCombinationType>(option);
                case OptionItem.MBUG_TARGET_OR_KEYINFO:
                    return this.GetFileOption<MBugSettingType>(option);
                case OptionItem.STACK_REG_SELECT:
                    return this.GetFileOption<MemoryPageType>(option);
                case OptionItem.RECOVER_CLK_INPUT:
                case OptionItem.RECOVER_CLK:
                case OptionItem.RECOVER_SIGNAL_INPUT:
                case OptionItem.RECOVER_SIGNAL:
                case OptionItem.OPTREMOTE_CODE_TOP_MIDDLE_BOT:
                    return this.GetFileOption<RecoverSignalType>(option);
                case OptionItem.MOD_CURRENT:
                    return GetFileOption<ushort>(option);
                case OptionItem.RING_RC_CALIBRATION_BRIDGE_RIGHT:
                case OptionItem.RING_RC_CALIBRATION_BRIDGE_LEFT:
                case OptionItem.RING_RC_CALIBRATION_BRIDGE_TOP:
                case OptionItem.DEAD_TIME_US:
                    return GetFileOption<byte>(option);
                case OptionItem.OKY_SENTENCE_TYPE:
                    return this.GetFileOption<OKYSentenceType>(option);
                case OptionItem.RECOVER_SIGNAL_PLACE:
                case OptionItem.RECOVER_CLK_PLACE:
                    return this.GetFileOption<RecoverType>(option);
                case OptionItem.OTP_TYPE:
                case OptionItem.RING_RC_SET:
                case OptionItem.MTP_SELECT:
                case OptionItem.MTP_ADDRESS_MOD:
                    return this.GetFileOption<OptType>(option);
                case OptionItem.OSC_CLOCK:
                    return this.GetFileOption<OscillatorClockType>(option);
                case OptionItem.CURRENT_MODULE:
                    return this.GetFileOption<CurrentType>(option);
                case OptionItem.HOT_5V_ENABLE_SELECTION:
                    return this.GetFileOption<SwitchType>(option);
                case OptionItem.HOT_5V_ENABLE_PIN:
                    return this.GetFileOption<PinType>(option);
                case OptionItem.WUT_TIMING_SELECT:
                    return this.GetFileOption<PinType>(option);
                case OptionItem.PLAYSPEED_FAST:
                    return this.GetFileOption<PlaySpeedFastType>(option);
                case OptionItem.CHIP_PON_PMOS_SELECT:
                    return GetFileOption<PonbPmosOnType>(option);
                case OptionItem.IO_SIGNAL_OUT_LEVEL_NORMAL:
                    return this.GetFileOption<string>(option);
                case OptionItem.ANODRV_PULLDOWN_106K:
                case OptionItem.DPSTEP_PULLDOWN_106:
                case OptionItem.IO_SINK_TO_GROUND_0:
                case OptionItem.IO_SINK_TO_GROUND:
                    return GetFileOption<PullHighResistorType>(option);
                case OptionItem.KEYIN_CAN_NOT_TRGGER:
                    return GetFileOption<PowerOnSentenceType>(option);
                case OptionItem.CHIP_PUSHPULL_SELECT:
                    return GetFileOption<PtrType>(option);
                case OptionItem.DEFAULT_VOLUME:
                    return GetFileOption<PushPullOutputVolumeType>(option);
                case OptionItem.CHIP_PUSHPULL_RAMP_SPEED:
                    return this.GetFileOption<PushPullRampUpDownSpeedType>(option);
                case OptionItem.HOT_5V_TRANS_SGN:
                case OptionItem.RECOVER_SIGNAL_PULSE_TRANS_SIGNAL:
                    return this.GetFileOption<PWMTypes>(option);
                case OptionItem.CHIP_LVR_TARGET:
                    return GetFileOption<Decibel>(option);
                case OptionItem.CT_TRIM:
                    return GetFileOption<FrequencyType>(option);
                case OptionItem.KEYCFG_FREQUENCY_SCAN_AFTER_END:
                    return GetFileOption<PlayEndType>(option);
                case OptionItem.SENTENCE_O_IO_SIGNAL_OUTPUT_TYPE:
                case OptionItem.FTP_SENTENCE_OUTPUT_TYPE:
                    return this.GetFileOption<VoiceOutputType>(option);
                case OptionItem.FLASH_DYNAMIC:
                    return this.GetFileOption<FlashDynamicType>(option);
                case OptionItem.TRIM_OFFSET:
                    return this.GetFileOption<TrimOffset>(option);
                case OptionItem.RANDOM_RC:
                    return this.GetFileOption<RandomRcType>(option);
                case OptionItem.READ_OUTPUT_DATA:
                    return this.GetFileOption<ReadOutputDataType>(option);
                case OptionItem.VOICE_800BAUD_START_ADDRESS:
                case OptionItem.VOICE_2400BAUD_START_ADDRESS:
                    return this.GetFileOption<long>(option);
                case OptionItem.SCAN_MODE:
                    return this.GetFileOption<ScanModeType>(option);
                case OptionItem.SC_QIO:
                    return this.GetFileOption<ScQioType>(option);
                case OptionItem.SENTENCES_MODE:
                    return this.GetFileOption<SentencesModeType>(option);
                case OptionItem.SENS_OPT:
                    return this.GetFileOption<SensOptType>(option);
                case OptionItem.STARTUP_CLOCK:
                    return this.GetFileOption<StartupClockType>(option);
                case OptionItem.TIME_BASE:
                    return this.GetFileOption<TimeBaseType>(option);
                case OptionItem.TIMER0_SOURCE:
                    return this.GetFileOption<Timer0SourceType>(option);
                case OptionItem.ENVELOPE_LENGTH_1:
                case OptionItem.ENVELOPE_LENGTH_2:
                    return this.GetFileOption<EnvelopeLengthType>(option);
                case OptionItem.PATCH_SETTING_1:
                case OptionItem.PATCH_SETTING_2:
                    return this.GetFileOption<PatchSettingType>(option);
                case OptionItem.TOUCH_KEY_DETECTION:
                    return this.GetFileOption<TouchKeyDetectionType>(option);
                case OptionItem.TOUCH_WAKE_UP:
                    return this.GetFileOption<TouchWakeUpType>(option);
                case OptionItem.TSCAN_FREQUENCY:
                    return this.GetFileOption<TScanFrequencyType>(option);

                case OptionItem.KEYVALUE_USE_BIT:
                    return this.GetFileOption<BitType>(option);
                case OptionItem.KEY_PRIORITY:
                    return this.GetFileOption<KeyPriorityType>(option);
                case OptionItem.CHIP_VREF_LEVEL:
                    return this.GetFileOption<VDDSourceType>(option);
                case OptionItem.WDT_TIME:
                    return this.GetFileOption<WDTEventType>(option);

                //二度中績 上音檔的設定項目，使用者不需要知道
                case OptionItem.INTERNAL_USE_SIGNAL_ENABLE:
                    return this.GetFileOption<SwitchType>(option);
                case OptionItem.INTERNAL_USE_SIGNAL_PIN:
                    return this.GetFileOption<PinType>(option);
                case OptionItem.INTERNAL_OSC_SIGNAL_ATTENUATION:
                    return this.GetFileOption<VolumeType>(option);
                case OptionItem.EXTERNAL_OSC_SIGNAL_ATTENUATION:
                    return this.GetFileOption<VolumeType>(option);
                #endregion enum
                default:
                    // Any OptionItem without a case lands here, so supporting a new item needs a
                    // case naming its stored type.
                    throw new UndefineOptionItemException(option);
            }
        }

        public IList<IPinWarp> GetPins()
        {
            // Builds the list on the first call through the virtual GetPinsFromFile and caches it.
            // Later calls return the same list instance, so changes a caller makes to it persist.
            return this._pins ?? (this._pins = this.GetPinsFromFile());
        }

        public OtpId GetRecommendedOtp()
        {
            // Checks run in order. A configured OTP wins only for OTP builds. Next, for Bin
            // documents or OTP builds on a non-mask chip, the chip's own OTP part number is used.
            // Otherwise BinFileManager decides. For example, an OTP build with no configured OtpId
            // on a mask chip passes none of the checks and falls through to BinFileManager.
            if (_config.NYCoderSetting?.OtpId != null && _config.BuildType == BuildType.Otp)
            {
                // For non-OTP builds a configured OtpId is ignored, even when set.
                return _config.NYCoderSetting.OtpId.Value;
            }
            if (_config.DocType == QuanenoDocType.Bin && !_file.Chip.IsMaskChip)
            {
                return _file.Chip.OtpPN;
            }
            if (_config.BuildType == BuildType.Otp && !_file.Chip.IsMaskChip)
            {
                return _file.Chip.OtpPN;
            }
            // Reached only when neither the configuration nor a non-mask chip supplies the part.
            return BinFileManager.RecommendedOtp(_file);
        }

        /// <summary>
        /// Gets the sentences.
        /// </summary>
        /// <returns></returns>
        public IList<ISectionItem> GetSentences(SentencesModeType mode, StepTableType table)
        {
            // Creates the inner dictionary the first time a mode is asked for. The table entry is
            // then filled from the file once; empty results are cached too, so a missing pair is
            // not looked up again.
            if (!_sentenceMap.ContainsKey(mode))
            {
                _sentenceMap[mode] = new Dictionary<StepTableType, IList<ISectionItem>>();
            }
            if (!_sentenceMap[mode].ContainsKey(table))
            {
                // Delegates to the private generic overload with IStep, which returns an empty
                // list when the file lacks the mode or table.
                _sentenceMap[mode][table] = this.GetSentences<IStep>(mode, table);
            }
            return _sentenceMap[mode][table];
        }

        public ChipSeries GetSeries()
        {
            return _file.Chip.ChipSeries;
        }

        public virtual IList<ISectionItem> GetSpiActionSection()
        {
            // Wraps each SPI action section as a SectionItem; no caching.
            return GetSection<SpiActionSection>();
        }

        /// <summary>
        /// Base wrappers have no SPI resource data. This and the sibling resource methods return a
        /// new empty list on every call, and derived classes may override them.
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

        /// <summary>
        /// Gets the voice section.
        /// </summary>
        /// <returns></returns>
        public virtual IList<ISectionItem> GetVoiceSection()
        {
            // Voice sections are read as NY3VoiceSection and wrapped like the other sections.
            return this.GetSection<NY3VoiceSection>();
        }

        /// <summary>
        /// Lookup order: a configured override supplies value, place and description. Otherwise the
        /// file is queried for the chosen OTP when one was given, or without an OTP when none was.
        /// Null means not found.
        /// </summary>
        protected ITypeResult<T> GetFileOption<T>(OptionItem option)
        {
            if (_config.NYCoderSetting?.OptionOverride != null &&
                _config.NYCoderSetting.OptionOverride.Override(option, out object val, out int plac, out string desc))
            {
                // Direct cast, so override values must already have the runtime type T. A
                // mismatched type throws InvalidCastException, and a null value with a value-type
                // T throws NullReferenceException.
                return new TypeResult<T>((T)val, plac, desc);
            }

            if (_otp != (OtpId)(-1))
            {
                // When an OTP was given, only the OTP-specific lookup is tried; a miss returns
                // null rather than falling back to the OTP-less lookup.
                if (_file.TryGetOption<T>(option, _otp, out Option<T> result))
                {
                    return new Result<T>(result);
                }
            }
            else
            {
                if (_file.TryGetOption<T>(option, out Option<T> result))
                {
                    return new Result<T>(result);
                }
            }
            return null;
        }

        /// <summary>
        /// Wraps each pin entry from the file through PinWarpFactory, passing this wrapper and the
        /// chip family. List order follows the file's enumeration.
        /// </summary>
        protected virtual List<IPinWarp> GetPinsFromFile()
        {
            var options = _file.GetPins<KeyValuePair<PinType, IOption>>();
            var pins = new List<IPinWarp>();
            foreach (var item in options)
            {
                pins.Add(PinWarpFactory.Get(this, _file.Chip.ChipFamily, item.Key, item.Value));
            }
            return pins;
        }

        protected virtual List<ISectionItem> GetSection<T>()
        {
            // Each section is cast to IOption before wrapping, so section types must implement it,
            // or the cast throws InvalidCastException. A new list is built on every call.
            return _file.GetSections<T>().Select(section => new SectionItem((IOption)section)).Cast<ISectionItem>().ToList();
        }

        /// <summary>
        /// Reads the file's sentence map for steps of type T and wraps the steps for one mode and
        /// table as StepItems tagged with that mode and table.
        /// </summary>
        private IList<ISectionItem> GetSentences<T>(SentencesModeType mode, StepTableType table)
            where T : IStep
        {
            var list = new List<ISectionItem>();
            var sentences = this._file.GetSentences<T>();
            // A missing mode returns an empty list rather than throwing.
            if (!sentences.ContainsKey(mode))
            {
                return list;
            }
            var mapstep = sentences[mode];
            // A missing table under an existing mode likewise returns an empty list.
            if (!mapstep.ContainsKey(table))
            {
                return list;
            }
            var items = mapstep[table];

            // `as` yields null for a step that does not implement IOption, and that null is passed
            // on to StepItem unchanged.
            list.AddRange(items.Select(step => step as IOption).Select(op => new StepItem(op, mode, table)));

            return list;
        }

        /// <summary>
        /// Result wrapper for the computed frequency, which has no file Option behind it.
        /// </summary>
        private class DoubleResult : ITypeResult<double>, IResult
        {
            private readonly string _text;

            public DoubleResult(double value)
            {
                // Formatted with the current culture to two decimals, e.g. 3.456 gives "3.46", or
                // "3,46" under a comma-decimal culture.
                _text = string.Format("{0:0.00}", value);
                this.Value = value;
            }

            public double Value { get; }

            public string GetRawText()
            {
                // Truncates toward zero, e.g. 3.99 gives "3"; GetValue uses the same truncation.
                return ((int)this.Value).ToString();
            }

            public string GetText()
            {
                return this._text;
            }

            public int GetValue()
            {
                return (int)this.Value;
            }
        }

        /// <summary>
        /// Pairs a VoltageType with a separate integer raw value; the two are stored independently
        /// and not checked against each other.
        /// </summary>
        private class VddResult : ITypeResult<VoltageType>, IResult
        {
            private readonly int _value;
            private readonly VoltageType _vdd;

            public VddResult(VoltageType vdd, int value)
            {
                this._vdd = vdd;
                this._value = value;
            }

            public VoltageType Value => this._vdd;

            public string GetRawText()
            {
                // Raw value in lowercase hexadecimal without a prefix, e.g. 255 gives "ff".
                return string.Format("{0:x}", this._value);
            }

            public string GetText()
            {
                // The text comes from the GetDescription extension on the enum value, not from the
                // integer.
                return this._vdd.GetDescription();
            }

            public int GetValue()
            {
                return this._value;
            }
        }
    }
}
