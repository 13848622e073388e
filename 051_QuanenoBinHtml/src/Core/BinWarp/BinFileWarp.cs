/*
 * Wraps a loaded binary file and a configuration into one read-only view for the HTML output,
 * covering scalar properties, pins, sections, sentences and typed option values. The constructor
 * resolves the client name, the working frequency and TrimPercentage once. It reads the file's
 * Frequency option through GetFileOption, so _file and _otp must already be set by then. All
 * option reads go through GetFileOption, which uses the OTP-specific lookup when an OtpId was
 * given and returns null when the file lacks the option. Pins and sentences are built on first
 * request and cached in fields, while sections and several properties are read from the file on
 * every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.Util;
using System.Globalization;
using Quaneno.Bin.Html.Factories;
using Quaneno.Core;
using Quaneno.Core.New;
using Quaneno.Util;

namespace Quaneno.Bin.Html.Core.BinWarp
{
	/// <summary>
	/// Subclasses can override pin building, the three section getters, GetExtOption and GetOption;
	/// the base GetExtOption offers no extended options and returns null.
	/// </summary>
	class BinFileWarp : IBinFileWarp
	{
		private readonly IBinFile _file;
		private readonly IConfigImp _config;
		private readonly double _frequency;
		/// <summary>
		/// Cache filled by GetPins on its first call; null means the list has not been built yet.
		/// </summary>
		private IList<IPinWarp> _pins;
		/// <summary>
		/// Stays OtpId.None unless the constructor receives a value; None makes GetFileOption use
		/// the plain lookup that takes no OTP.
		/// </summary>
		private readonly OtpId _otp = OtpId.None;
		/// <summary>
		/// Two-level cache of sentence lists keyed by mode, then by step table, and filled by
		/// GetSentences. Empty lists are stored too, so a missing mode or table is looked up in the
		/// file only once.
		/// </summary>
		private Dictionary<SentencesModeType, Dictionary<StepTableType, IList<ISectionItem>>> _sentenceMap = 
			new Dictionary<SentencesModeType, Dictionary<StepTableType, IList<ISectionItem>>>();
		public BinFileWarp(IBinFile binfile, IConfig config, OtpId? otpid)
		{
			// Set before any GetFileOption call below, because that method reads _otp to choose
			// its lookup.
			if (otpid.HasValue)
			{
				_otp = otpid.Value;
			}

			_file = binfile;
			// A direct cast, not 'as': a config that doesn't implement IConfigImp throws
			// InvalidCastException here.
			_config = (IConfigImp)config;

			// Invariant culture gives comma grouping, so 1234567 becomes "1,234,567 bytes"; with
			// "#,#" a size of 0 prints no digits, giving " bytes".
			FileSize = binfile.FileSize.ToString("#,#", CultureInfo.InvariantCulture) +" bytes";

			ToolVersion = binfile.ApplicationVersion.MainVersion;
			// Major 2, Minor 1, Build 30 and Revision 5 give "2.1 [Build: 30.5]".
			ToolVerInternal = string.Format("{0}.{1} [Build: {2}.{3}]",binfile.ApplicationVersion.Major, binfile.ApplicationVersion.Minor, binfile.ApplicationVersion.Build, binfile.ApplicationVersion.Revision);
			Client = binfile.Client;
			// Check List 에서 강제로 이름을 준것이 있다면 여기서 수정하자.
			if (config is CheckListConfig)
			{
				CheckListConfig clConfig = (CheckListConfig)config;
				// A null or empty forced name keeps the client read from the file.
				if (!String.IsNullOrEmpty(clConfig.ForceClientName))
				{
					Client = clConfig.ForceClientName;
				}
			}
			// Trim 값 계산
			_frequency = 0;
			ICoderConfig coderConfig = config as ICoderConfig;
			// Stays 0 when the config is not a coder config, and that 0 is still passed to
			// TrimOffsetConverter below.
			TrimOffset trimoffset = 0;
			if (coderConfig != null)
			{
				_frequency = coderConfig.Frequency;
				trimoffset = coderConfig.TrimOffset;
			}

			// A configured frequency below 0.1 in magnitude counts as unset; this includes the 0
			// left when there is no coder config.
			if (Math.Abs(_frequency) < 0.1)
			{
				var freqResult = GetFileOption<double>(OptionItem.Frequency);
				// 파일로 부터 읽을수 있다면 해당 값을 사용한다.
				if (freqResult != null)
				{
					_frequency = freqResult.Value;
				}
				// Frequecny 설정이 없다면 1로 처리 ( 약간 강제 입니다. )
				else
				{
					_frequency = 1;
				}

				// Trim 을 그대로 사용한다.
				TrimPercentage = 1;
				// In this branch the trim is not applied to _frequency. It only becomes
				// TrimPercentage, which is the converted trim offset times 1.
				TrimPercentage *= TrimOffsetConverter.ConvertToDouble(trimoffset);

			}
			else
			{
				// A configured frequency takes this branch; a file lacking the Frequency option
				// counts as a file frequency of 1, as in the branch above.
				var sourceFrequency = GetFileOption<double>(OptionItem.Frequency);
				// Here the trim scales the working frequency itself, and TrimPercentage is the
				// ratio of that trimmed value to the file's frequency. A configured 8.0 with a
				// converted trim of 1.05 gives 8.4, and with a file frequency of 8.0,
				// TrimPercentage is 1.05.
				_frequency *= TrimOffsetConverter.ConvertToDouble(trimoffset);
				TrimPercentage = _frequency / (sourceFrequency != null ? sourceFrequency.Value : 1);
			}
		}

		/// <summary>
		/// Reads the file's own untrimmed Frequency option on each call, without the constructor's
		/// fallback to 1. GetFileOption returns null when the option is absent, and .Value is then
		/// read from null, which throws.
		/// </summary>
		public double SourceFrequecny { get { return GetFileOption<double>(OptionItem.Frequency).Value; } }

		public double TrimPercentage { get; private set; }

		public string Client { get; private set; }

		public string IcName { get { return _file.Chip.ChipName; } }

		public string FileSize { get; private set; }

		public string FileName { get { return _file.FileName; } }

		public string ToolName { get { return _file.ApplicationName; } }

		public string ToolVersion { get; private set; }

		public string ToolVerInternal { get; private set; }

		public string CheckSum { get { return _file.Checksum; } }

		public bool IsSupportRollingCode { get { return _file.IsSupportRollingCode; } }

		public bool IsSupportOtp { get { return _file.IsSupportOtp; } }

		/// <summary>
		/// The only property with a public setter; nothing in this class assigns it.
		/// </summary>
		public string UsedRom { get; set; }

		public IList<IPinWarp> GetPins()
		{
			// Built lazily. An empty list is cached like any other, so GetPinsFromFile runs once
			// per instance.
			if (_pins == null)
			{
				_pins = GetPinsFromFile();
			}
			return _pins;
		}
		protected virtual IList<IPinWarp> GetPinsFromFile()
		{
			var pins = _file.GetPins<KeyValuePair<PinType, IOption>>();

			List<IPinWarp> lsPin = new List<IPinWarp>();

			foreach (var pin in pins)
			{
				// Each entry pairs a pin type with its option, and the factory turns it into a
				// wrapper for this chip family. Passing this lets the wrapper reach back to this
				// file view.
				lsPin.Add(PinWarpFactory.Get(this, _file.Chip.ChipFamily, pin.Key, pin.Value));
			}
			return lsPin;
		}

		public Chip GetChip()
		{
			return _file.Chip;
		}

		/// <summary>
		/// Checks run in a fixed order and the first match wins. First comes an explicit OtpId from
		/// a coder config that builds OTP. Then, for a non-mask chip, the chip's OtpPN is used when
		/// the document type is Single or the build type is Otp. Otherwise BinFileManager's
		/// recommendation for the file is returned.
		/// </summary>
		public OtpId GetRecommendedOtp()
		{
			ICoderConfig coderConfig = _config as ICoderConfig;
			if (coderConfig != null)
			{
				// Both conditions are needed, so an OtpId set for a non-OTP build is ignored here.
				if (coderConfig.OtpId.HasValue && coderConfig.BuildType == BuildType.Otp)
				{
					return coderConfig.OtpId.Value;
				}
			}
			if (_config.DocType == DocType.Single && !BinFile.Chip.IsMaskChip)
			{
				return BinFile.Chip.OtpPN;
			}
			if (_config.BuildType == BuildType.Otp && !BinFile.Chip.IsMaskChip)
			{
				return BinFile.Chip.OtpPN;
			}
			return BinFileManager.RecommendedOtp(BinFile);
		}

		public IBinFile BinFile { get { return _file; } }

		public virtual IList<ISectionItem> GetVoiceSection()
		{
			return GetSection<NY3VoiceSection>();
		}

		public virtual IList<ISectionItem> GetMuteSection()
		{
			return GetSection<MuteSection>();
		}

		public virtual IList<ISectionItem> GetMelodySection()
		{
			return GetSection<MidiSection>();
		}

		public IList<ISectionItem> GetSentences(SentencesModeType mode, StepTableType table)
		{
			// Creates the inner dictionary for a new mode, so the table check below can index it.
			if (!_sentenceMap.ContainsKey(mode))
			{
				_sentenceMap[mode] = new Dictionary<StepTableType, IList<ISectionItem>>();
			}
			if (!_sentenceMap[mode].ContainsKey(table))
			{
				// Reads the file only on a cache miss; later calls with the same mode and table
				// return the same list instance.
				_sentenceMap[mode][table] = GetSentences<IStep>(mode, table);
			}
			return _sentenceMap[mode][table];
		}
		public virtual IResult GetExtOption(ExtOptionItem option)
		{
			return null;
		}

		public ChipSeries GetSeries()
		{
			return _file.Chip.ChipSeries;
		}
		protected virtual IList<ISectionItem> GetSection<T>()
		{
			// Each file section is cast to IOption and wrapped in a SectionItem; the cast throws
			// InvalidCastException for a section that isn't an IOption. A new list is built on
			// every call.
			return _file.GetSections<T>().Select(section => new SectionItem((IOption)section)).Cast<ISectionItem>().ToList();
		}
		private IList<ISectionItem> GetSentences<T>(SentencesModeType mode, StepTableType table)
		{
			List<ISectionItem> lsItem = new List<ISectionItem>();
			var sentenceMap = _file.GetSentences<T>();
			// A mode or table absent from the file yields an empty list rather than null.
			if (!sentenceMap.ContainsKey(mode)) return lsItem;
			var sentences = sentenceMap[mode];

			if (!sentences.ContainsKey(table)) return lsItem;
			var lsStep = sentences[table];

			// The 'as' conversion passes a step that isn't an IOption to StepItem as null. Each
			// item carries the mode and table it came from.
			lsItem.AddRange(
					from step in lsStep
					select step as IOption
					into op
					select new StepItem(op, mode, table)
					);

			return lsItem;
		}

		/// <summary>
		/// Always holds two entries, voice first and mute second, and melody sections are not
		/// included. Overrides of the two virtual getters change what is returned.
		/// </summary>
		public IList<IList<ISectionItem>> GetAllSection()
		{
			List<IList<ISectionItem>> lsSection = new List<IList<ISectionItem>>();
			lsSection.Add(GetVoiceSection());
			lsSection.Add(GetMuteSection());
			return lsSection;
		}

		/// <summary>
		/// Maps each option to the value type it is stored as in the file and reads it through
		/// GetFileOption, so a missing option yields null. Frequency is the exception: it returns
		/// the constructor's working frequency, not the file's stored value, and that value is
		/// trimmed when a frequency was configured. An option with no case throws
		/// UndefineOptionItemException, so a new OptionItem needs a case here or in an override.
		/// </summary>
		public virtual IResult GetOption(OptionItem option)
		{
			switch (option)
			{
				case OptionItem.ActiveHLBSettingMode:
					return GetFileOption<ActiveHlbType>(option);
				case OptionItem.Busy1Gating:
					return GetFileOption<Busy1GatingType>(option);
				case OptionItem.CalInitD0OutputDataBiasPG0:
				case OptionItem.CalInitD0OutputDataBiasPG1:
				case OptionItem.CalInitD0OutputDataBiasPG2:
				case OptionItem.CalInitD0OutputDataBiasPG3:
					return GetFileOption<byte>(option);
				case OptionItem.CalTimeSel:
					return GetFileOption<CalTimesSelType>(option);
				case OptionItem.ChannelMode0:
				case OptionItem.ChannelMode1:
				case OptionItem.ChannelMode2:
				case OptionItem.ChannelMode3:
					return GetFileOption<ChannelModeType>(option);
				case OptionItem.CurrentTrim:
					return GetFileOption<CurrentTrimType>(option);
				case OptionItem.CurrentTrimModule:
					return GetFileOption<CurrentTrimModuleType>(option);
				case OptionItem.CurrentTrimOption:
					return GetFileOption<CurrentTrimOptionType>(option);
				case OptionItem.Current:
					return GetFileOption<CurrentType>(option);
				case OptionItem.DCPath:
					return GetFileOption<DcPathType>(option);
				case OptionItem.DebounceTime0:
				case OptionItem.DebounceTime1:
					return GetFileOption<DebounceType>(option);
				case OptionItem.DeglitchLevel:
					return GetFileOption<DeglitchLevelType>(option);
				case OptionItem.Frequency:
					// A working frequency of 8.4 reads as the text "8.40" and the integer 8
					// through DoubleResult.
					return new DoubleResult(_frequency);
				case OptionItem.D64Off:
					return GetFileOption<D64OffType>(option);
				case OptionItem.DopM8S4: //dop_m8s4
					return GetFileOption<DopM8S4Type>(option);
				case OptionItem.DpolLoop:
					return GetFileOption<DpolLoopType>(option);
				case OptionItem.EnvelopeDirInitData0:
				case OptionItem.EnvelopeDirInitData1:
					return GetFileOption<EnvelopeLengthType>(option);
				case OptionItem.FlashDynamic:
					return GetFileOption<FlashDynamicType>(option);
				case OptionItem.HighPassFilterSampleTime:
				case OptionItem.TrimOffsetTime:
					return GetFileOption<TimeType>(option);
				case OptionItem.Inting0Level0:
				case OptionItem.Inting0Level1:
				case OptionItem.Inting0Level2:
				case OptionItem.Inting0Level3:
				case OptionItem.Inting0Level4:
				case OptionItem.IntingHighPassFiler0Level0:
				case OptionItem.IntingHighPassFiler0Level1:
				case OptionItem.IntingHighPassFiler0Level2:
				case OptionItem.IntingHighPassFiler0Level3:
				case OptionItem.IntingHighPassFiler0Level4:
				case OptionItem.AdcOutputDataOption:
				case OptionItem.AdstVol:
				case OptionItem.InternalVol:
				case OptionItem.CarryPolarity:
				case OptionItem.AudioMixing2Bit:
				case OptionItem.AudioMixingOpt:
				case OptionItem.OutCarrier:
				case OptionItem.CalTimes:
				case OptionItem.DaxpMdDcAddMode:
				case OptionItem.DaxpMdDcAddDelta:
				case OptionItem.DnDPclkOutSelect:
				case OptionItem.ZoonSel:
				case OptionItem.SoftInOutOption:
				case OptionItem.CalOption:
				case OptionItem.ShiftCount0:
				case OptionItem.ShiftCount1:
				case OptionItem.ShiftCount2:
				case OptionItem.ShiftCount3:
					return GetFileOption<int>(option);
				case OptionItem.KY1Sentence:
					return GetFileOption<SentencesModeType>(option);
				case OptionItem.InternalFeedback:
					return GetFileOption<InternalFeedbackType>(option);
				case OptionItem.IrCarry:
					return GetFileOption<IrCarryType>(option);
				case OptionItem.IrClock:
					return GetFileOption<InstructionClockType>(option);
				case OptionItem.IrCurrent:
					return GetFileOption<IrCurrentType>(option);
				case OptionItem.IrFreq:
					return GetFileOption<IrFrequencyType>(option);
				case OptionItem.KeyPriorityHigh:
					return GetFileOption<KeyPriorityType>(option);
				case OptionItem.SoftLowLevelSelect0:
				case OptionItem.SoftLowLevelSelect1:
					return GetFileOption<long>(option);
				case OptionItem.LVRAlwaysOnMode:
					return GetFileOption<LvrAlwaysOnType>(option);
				case OptionItem.LVRMode:
					return GetFileOption<LvrSettingType>(option);
				case OptionItem.LVROffLevel:
				case OptionItem.LVROnLevel:
					return GetFileOption<LvrType>(option);
				case OptionItem.MBugSetting:
					return GetFileOption<MBugSettingType>(option);
				case OptionItem.KY1Page:
					return GetFileOption<MemoryPageType>(option);
				case OptionItem.MatrixbMd:
					return GetFileOption<MatrixbType>(option);
				case OptionItem.MatrixMode:
					return GetFileOption<MatrixCombinationType>(option);
				case OptionItem.OPPLStateIdle:
				case OptionItem.OPPLStateRun:
					return GetFileOption<OpplType>(option);
				case OptionItem.Option0:
				case OptionItem.Option1:
				case OptionItem.Option2:
				case OptionItem.Option3:
					return GetFileOption<OptType>(option);
				case OptionItem.PlayOutSpare0:
					return GetFileOption<OKYSentenceType>(option);
				case OptionItem.StartupClock:
					return GetFileOption<StartupClockType>(option);
				case OptionItem.OscillatorClock:
					return GetFileOption<OscillatorClockType>(option);
				case OptionItem.OscillatorIdle:
				case OptionItem.OscillatorRun0:
				case OptionItem.OscillatorRun1:
					return GetFileOption<OscillatorType>(option);
				case OptionItem.PatchSetting:
				case OptionItem.PatchSetting2:
					return GetFileOption<PatchSettingType>(option);
				case OptionItem.Pin0Function:
				case OptionItem.Pin1Function:
				case OptionItem.Pin2Function:
				case OptionItem.Pin5Function:
				case OptionItem.Pin8Function:
				case OptionItem.Pin9Function:
				case OptionItem.Pin10Function:
				case OptionItem.Pin11Function:
				case OptionItem.Pin12Function:
				case OptionItem.Pin13Function:
				case OptionItem.Pin14Function:
				case OptionItem.PinLSegLedOrder:
				case OptionItem.Pin17Function:
				case OptionItem.PinLSegLedOrder2:
				case OptionItem.Pin19Function:
				case OptionItem.Pin20Function:
				case OptionItem.P3Function:
				case OptionItem.P4Function:
				case OptionItem.Pin22Function:
				case OptionItem.Pin23Function:
				case OptionItem.Pin27Function:
				case OptionItem.Pin28Function:
				case OptionItem.Pin29Function:
				case OptionItem.Pin21Function:
					return GetFileOption<PinType>(option);
				case OptionItem.PlayEnd:
					return GetFileOption<PlayEndType>(option);
				case OptionItem.PlaySpeedFast:
					return GetFileOption<PlaySpeedFastType>(option);
				case OptionItem.PonbPmosOn:
					return GetFileOption<PonbPmosOnType>(option);
				case OptionItem.PowerOnClear:
					return GetFileOption<PowerOnSentenceType>(option);
				case OptionItem.Ptr:
					return GetFileOption<PtrType>(option);
				case OptionItem.TouchControl:
				case OptionItem.Pin29PullLow:
				case OptionItem.P3Mode:
				case OptionItem.P43Mode:
					return GetFileOption<PullHighResistorType>(option);
				case OptionItem.PushPullOutputVolume:
					return GetFileOption<PushPullOutputVolumeType>(option);
				case OptionItem.PushPullRampUpDownSpeed:
					return GetFileOption<PushPullRampUpDownSpeedType>(option);
				case OptionItem.PwmIoFrameRate:
					return GetFileOption<PwmIoFrameRate>(option);
				case OptionItem.PWM:
				case OptionItem.Pwm:
					return GetFileOption<PWMTypes>(option);
				case OptionItem.RandomRcOption:
					return GetFileOption<RandomRcType>(option);
				case OptionItem.ReadOutputData:
					return GetFileOption<ReadOutputDataType>(option);
				case OptionItem.SignalAfterRampUp0:
				case OptionItem.SignalAfterRampUp1:
				case OptionItem.SignalAfterRampUp2:
				case OptionItem.SignalAfterRampUp4:
				case OptionItem.SignalAfterRampUp5:
					return GetFileOption<RecoverSignalType>(option);
				case OptionItem.Pa6Option:
				case OptionItem.Pa7Option:
					return GetFileOption<RecoverType>(option);
				case OptionItem.SC_QIO:
					return GetFileOption<ScQioType>(option);
				case OptionItem.ScanMode:
					return GetFileOption<ScanModeType>(option);
				case OptionItem.HysteresisLevel:
					return GetFileOption<HysteresisLevelType>(option);
				case OptionItem.SensOpt:
					return GetFileOption<SensOptType>(option);
				case OptionItem.ShiftTable0:
				case OptionItem.ShiftTable1:
				case OptionItem.ShiftTable2:
				case OptionItem.ShiftTable3:
					return GetFileOption<StepTableType>(option);
				case OptionItem.EnvelopeData0:
				case OptionItem.EnvelopeData1:
				case OptionItem.Scc:
				case OptionItem.SccStep:
					return GetFileOption<string>(option);
				case OptionItem.PlayCarrier:
				case OptionItem.Divider:
				case OptionItem.ADST:
				case OptionItem.Pin0Level:
				case OptionItem.Pin1Level:
				case OptionItem.Pin2Level:
				case OptionItem.Pin3Level:
				case OptionItem.Pin4Level:
				case OptionItem.Pin5Level:
				case OptionItem.Pin6Level:
				case OptionItem.Pin7Level:
				case OptionItem.Pin8Level:
				case OptionItem.Pin9Level:
				case OptionItem.Pin10Level:
				case OptionItem.Pin11Level:
				case OptionItem.Pin12Level:
				case OptionItem.Pin13Level:
				case OptionItem.Pin14Level:
				case OptionItem.PinLSegLedLevel:
				case OptionItem.Pin17Level:
				case OptionItem.PinLSegLedLevel2:
				case OptionItem.Pin19Level:
				case OptionItem.Pin20Level:
				case OptionItem.Pin21Level:
				case OptionItem.Pin22Level:
				case OptionItem.Pin23Level:
				case OptionItem.Pin24Level:
				case OptionItem.NY3LutCicBypass:
				case OptionItem.Pin27Level:
				case OptionItem.Pin28Level:
				case OptionItem.Pin29Level:
				case OptionItem.Hbet:
				case OptionItem.Hbio:
				case OptionItem.Hbrt:
				case OptionItem.Nrm:
				case OptionItem.Oski:
				case OptionItem.Oski2:
				case OptionItem.Palp:
				case OptionItem.Pkp:
				case OptionItem.TISetDefault:
				case OptionItem.DataDecoderWClockStop:
				case OptionItem.IrOption:
				case OptionItem.Ir6bitData:
				case OptionItem.Ir22bitData:
				case OptionItem.SpareHighPass:
				case OptionItem.PhaseSetting:
				case OptionItem.OssiPin:
				case OptionItem.NtrSetting:
				case OptionItem.NrtPin:
				case OptionItem.SCCClockSetting0:
				case OptionItem.SCCClockSetting1:
				case OptionItem.PwmSetting:
				case OptionItem.ReceiveCarrierType:
				case OptionItem.RandomRcSetting:
				case OptionItem.ChStartNonStop:
				case OptionItem.DpolCorrection:
				case OptionItem.TouchOption:
				case OptionItem.RepeatSetting:
				case OptionItem.SccStepEnvelope:
				case OptionItem.Pin16Level:
				case OptionItem.Pin18Level:
				case OptionItem.Pin25Level:
				case OptionItem.Pin26Level:
				case OptionItem.Retrigger:
				case OptionItem.Holding:
				case OptionItem.StopMode:
				case OptionItem.EdgeTrigger:
				case OptionItem.LowVoltageDetect:
				case OptionItem.LedFlash:
				case OptionItem.LedPolarity:
				case OptionItem.KeyWakeUp:
				case OptionItem.WatchdogEnable:
				case OptionItem.AutoPowerOff:
				case OptionItem.InputPullHigh:
				case OptionItem.OutputInvert:
				case OptionItem.Polyphony:
				case OptionItem.VolumeControl:
				case OptionItem.PlayLoop:
				case OptionItem.BusyPolarity:
					return GetFileOption<SwitchType>(option);
				case OptionItem.ExckiToInstClock:
					return GetFileOption<ExckiToInstClockType>(option);
				case OptionItem.EbdBackupDisable:
					return GetFileOption<ElxtBackupDisableType>(option);
				case OptionItem.TimeBase:
					return GetFileOption<TimeBaseType>(option);
				case OptionItem.TouchChargeTime:
				case OptionItem.SensitivitySetting:
				case OptionItem.ShortkeySampleTime:
				case OptionItem.HighPassFilterAccumulateTime:
				case OptionItem.AtWakeupHighPassFilterAccumulateTime:
				case OptionItem.DebouncHighPassFilter0Time0:
				case OptionItem.DebouncHighPass0Time1:
				case OptionItem.TouchAdjTime:
					return GetFileOption<TimeType>(option);
				case OptionItem.Timer0Source:
					return GetFileOption<Timer0SourceType>(option);
				case OptionItem.SleepFeature:
					return GetFileOption<TouchKeyDetectionType>(option);
				case OptionItem.TouchWakeUp:
					return GetFileOption<TouchWakeUpType>(option);
				case OptionItem.TrimOffset:
					return GetFileOption<TrimOffset>(option);
				case OptionItem.TScanClock:
					return GetFileOption<TScanFrequencyType>(option);
				case OptionItem.DpolNumber:
					return GetFileOption<UInt16>(option);
				case OptionItem.HVSpare:
					return GetFileOption<VoiceAlgorithmType>(option);
				case OptionItem.Vadc:
				case OptionItem.Vref:
					return GetFileOption<VoltageType>(option);
				case OptionItem.LightTouch:
				case OptionItem.Vout:
					return GetFileOption<VoiceOutputType>(option);
				case OptionItem.WDTOption:
					return GetFileOption<WDTEventType>(option);
				case OptionItem.Vdd:
					// When the coder config's Vdd differs from the file's value, the config value
					// is reported with the fixed raw value 0xaa. Without a coder config, the
					// file's value is returned as it is. If the file has no Vdd option, the
					// config value is reported.
					ITypeResult<VoltageType> type = GetFileOption<VoltageType>(option);

					// This check comes before the null test, so with a config that isn't a coder
					// config a missing Vdd comes back as null.
					if (!(_config is ICoderConfig)) return type;

					ICoderConfig config = (ICoderConfig)_config;
					if (type == null || type.Value != config.Vdd)
					{
						// VddResult reports the config voltage as its Value and text, with 170 as
						// its integer value and "aa" as its raw text.
						return new VddResult(config.Vdd, 0xaa);
					}
					return type;
				case OptionItem.RandomRcOnOff:
					return GetFileOption<SwitchType>(option);
				default:
					throw new UndefineOptionItemException(option);
			}
		}

		/// <summary>
		/// With an OtpId set, only the lookup keyed by that OTP is tried, and a failure there does
		/// not fall back to the plain lookup. Either way a failed lookup returns null, which the
		/// constructor's frequency fallback and the Vdd case rely on.
		/// </summary>
		protected Result<T> GetFileOption<T>(OptionItem option)
		{
			if (_otp != OtpId.None)
			{
				Option<T> outOption;
				if (_file.TryGetOption(option, _otp, out outOption))
				{
					return new Result<T>(outOption);
				}
				return null;
			}
			else
			{
				Option<T> outOption;
				if (_file.TryGetOption(option, out outOption))
				{
					return new Result<T>(outOption);
				}
				return null;

			}
		}

		/// <summary>
		/// Result that GetOption returns for Vdd when the config voltage replaces the file's; it
		/// holds the voltage and an integer value supplied by the caller.
		/// </summary>
		private class VddResult : ITypeResult<VoltageType>
		{
			private readonly VoltageType _vdd;
			private readonly int _value;

			public VddResult(VoltageType vdd, int value)
			{
				_vdd = vdd;
				_value = value;
			}

			public string GetText()
			{
				// The text comes from EnumEx.GetDescription on the voltage value.
				return EnumEx.GetDescription(_vdd);
			}

			public int GetValue()
			{
				return _value;
			}

			public string GetRawText()
			{
				// Lowercase hex with no prefix, so 0xaa gives "aa".
				return string.Format("{0:x}", _value);
			}

			public VoltageType Value
			{
				get { return _vdd; }
			}
		}

		/// <summary>
		/// Result for the working frequency; a new instance is built on each GetOption(Frequency)
		/// call.
		/// </summary>
		private class DoubleResult : ITypeResult<double>
		{
			private readonly string _text;
			private double _value;
			public DoubleResult(double value)
			{
				// The text is fixed at construction with two decimals in the current culture, so
				// 8.4 gives "8.40" or "8,40" depending on the culture's decimal separator.
				_text = string.Format("{0:0.00}", value);
				_value = value;
			}

			public string GetText()
			{
				return _text;
			}

			public int GetValue()
			{
				// The cast truncates toward zero, so 8.96 gives 8.
				return (int) _value;
			}

			public string GetRawText()
			{
				// Gives the same truncated integer as GetValue, formatted as text in the current
				// culture.
				return ((int) _value).ToString();
			}

			public double Value
			{
				get { return _value; }
			}
		}
	}
}
