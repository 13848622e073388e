/*
 * Wraps parsed bin files and their pins and sections so that option queries come back as typed
 * results. The three chip-specific wrappers map particular option items to the value type each one
 * is read as, and pass any other item to the base wrapper. SpiBinfile also serves melody, voice
 * and resource section lists, and fills all five resource lists together the first time any one of
 * them is requested. PinWrapAdapter forwards each pin member to a wrapped pin. StepItem extends
 * SectionItem with a sentence mode and a step table type that are fixed when it is built.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Validator;
using Quaneno.Core;
using Quaneno.Core.Validator;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using SentencesModeType = Quaneno.Bin.Core.Options.SentencesModeType;
using StepTableType = Quaneno.Bin.Core.Options.StepTableType;

namespace Quaneno.Bin.Html.BinWarp {
	internal class NY9TS02A_Binfile : BinFileWrap {
		public NY9TS02A_Binfile(IBinFile binfile, ConfigData config, OtpId? otpid) : base(binfile, config, otpid) {}

		/// <summary>
		/// Each case only chooses the type argument for GetFileOption, so one item can be read
		/// differently by each wrapper: FILE_SUB_IR_2ND_LED_CURRENT is read as CurrentType in
		/// Ny9UBBinfile but as SwitchType in Ny9UBinfile.
		/// </summary>
		public override IResult GetOption(OptionItem option) {
			switch (option) {
				case OptionItem.FILE_BOD_CMP_VOLTAGE:
					return GetFileOption<VoltageType>(option);
				case OptionItem.FILE_DELAY_TIME_TEST_PERIOD:
					return GetFileOption<TimeType>(option);
				case OptionItem.FILE_TEST_PIN_MODE:
					// Pin mode is read as an array of PinType rather than as a single value.
					return GetFileOption<PinType[]>(option);
				case OptionItem.FILE_TEST_PIN_OUTPUT_MODE:
					return GetFileOption<PinOutputType>(option);
				case OptionItem.FILE_IRDETECT_INT_NUM:
					return GetFileOption<byte>(option);
				case OptionItem.FILE_LCD_TERM_DETECT_MODE:
					// The LCD term detect mode reuses PinOutputType, the same type as the pin
					// output mode above.
					return GetFileOption<PinOutputType>(option);
				default:
					return base.GetOption(option);
			}
		}
	}

	internal class Ny9UBBinfile : BinFileWrap {
		public Ny9UBBinfile(IBinFile binfile, ConfigData config, OtpId? otp) : base(binfile, config, otp) {}

		/// <summary>
		/// Power-on and power-off delays are both read as TimeType, and any item not listed falls
		/// through to the base wrapper.
		/// </summary>
		public override IResult GetOption(OptionItem option) {
			switch (option) {
				case OptionItem.FILE_BOD_CMP_VOLTAGE:
					return GetFileOption<VoltageType>(option);
				case OptionItem.FILE_IR_COMMUNICATED_MODE:
					return GetFileOption<CommandTransmissionMode>(option);
				case OptionItem.FILE_POWER_ON_DELAYTIME:
					return GetFileOption<TimeType>(option);
				case OptionItem.FILE_IR_DIRECTION:
					return GetFileOption<IRDriveMethod>(option);
				case OptionItem.FILE_IR_REMOTECONTROLDISTANCE:
					return GetFileOption<DistanceType>(option);
				case OptionItem.FILE_SUB_IR_2ND_LED_CURRENT:
					return GetFileOption<CurrentType>(option);
				case OptionItem.FILE_IR_PROTOCOLLENGTH:
					return GetFileOption<KeyNumber>(option);
				case OptionItem.FILE_CLOCK_GENERATOR:
					return GetFileOption<SwitchType>(option);
				case OptionItem.FILE_POWER_OFF_DELAYTIME:
					return GetFileOption<TimeType>(option);
				case OptionItem.FILE_SUB_IR_PROTOCOL:
					return GetFileOption<IRSelectedCode>(option);
				default:
					return base.GetOption(option);
			}
		}

		/// <summary>
		/// Only NY9US01_KeyTable is answered here: each IRProtocolSection in the underlying file is
		/// wrapped in file order, and the list goes back in a TypeResult with 0 and an empty string
		/// as its other two arguments. Every other extended item is delegated to the base.
		/// </summary>
		public override IResult GetExtOption(ExtOptionItem option) {
			if (option == ExtOptionItem.NY9US01_KeyTable) {
				var list = new List<NY9US_IrProtocolWrap>();
				foreach (var protocol in BinFile.GetSections<IRProtocolSection>()) {
					list.Add(new NY9US_IrProtocolWrap(protocol));
				}
				return new TypeResult<List<NY9US_IrProtocolWrap>>(list, 0, "");
			}
			return base.GetExtOption(option);
		}
	}

	internal class Ny9UBinfile : BinFileWrap {
		public Ny9UBinfile(IBinFile binfile, ConfigData config, OtpId? otp) : base(binfile, config, otp) {}

		public override IResult GetOption(OptionItem option) {
			switch (option) {
				case OptionItem.FILE_SUB_IR_2ND_LED_CURRENT:
					return GetFileOption<SwitchType>(option);
				case OptionItem.FILE_BOD_CMP_VOLTAGE:
					return GetFileOption<VoltageType>(option);
				case OptionItem.FILE_CLOCK_GENERATOR:
					return GetFileOption<SwitchType>(option);
				default:
					return base.GetOption(option);
			}
		}
	}

	#region sub wrap class

	/// <summary>
	/// Each member is virtual and only forwards to the target, so a subclass can change single
	/// members and keep the rest. The target is not checked, so a null target fails with a
	/// NullReferenceException on the first call.
	/// </summary>
	internal class PinWrapAdapter : IPinWarp, IGetOptionable {
		private IPinWarp _target;

		public PinWrapAdapter(IPinWarp target) {
			_target = target;
		}

		public virtual bool HideOption {
			get { return _target.HideOption; }
		}

		public virtual IResult GetExtOption(ExtOptionItem option) {
			return _target.GetExtOption(option);
		}

		public virtual string GetFullName() {
			return _target.GetFullName();
		}

		public virtual string GetName() {
			return _target.GetName();
		}

		public virtual IResult GetOption(OptionItem option) {
			return _target.GetOption(option);
		}

		public virtual PinType GetPinType() {
			return _target.GetPinType();
		}
	}

	#endregion

	#region SpiBinfile

	internal class SpiBinfile : BinFileWrap {
		/// <summary>
		/// These five lists stay null until LoadResourceSection runs, and a null list is what the
		/// getters treat as not loaded yet.
		/// </summary>
		private List<ISectionItem> spi_cvr_sections;
		private List<ISectionItem> spi_ledstring_sections;
		private List<ISectionItem> spi_record_sections;
		private List<ISectionItem> spi_resource_sections;
		private List<ISectionItem> spi_voicetag_sections;

		public SpiBinfile(IBinFile binfile, ConfigData config, OtpId? otpid) : base(binfile, config, otpid) {}

		#region GetSection&Option

		public override IList<ISectionItem> GetMelodySection() {
			return GetSection<SpiMidiSection>();
		}

		public override IResult GetOption(OptionItem option) {
			switch (option) {
				case OptionItem.FILE_ZERODETECT_ON:
					return GetFileOption<SwitchType>(option);
				case OptionItem.FILE_CPU_VOLTAGE:
					return GetFileOption<int>(option);
				case OptionItem.FILE_PIC_START_NUM_ON:
					return GetFileOption<SwitchType>(option);
				case OptionItem.FILE_MEMORYCAPACITY_24BIT:
					return GetFileOption<byte>(option);
				case OptionItem.SECT_SAMPLERATE:
					return GetFileOption<long>(option);
				case OptionItem.FILE_SPI_CONVERT_ON:
					return GetFileOption<SwitchType>(option);
				case OptionItem.FILE_SENTENCE_COUNT_ON:
					return GetFileOption<int>(option);
				case OptionItem.SECT_SENTENCE_COUNT:
					return GetFileOption<int>(option);
				case OptionItem.FILE_USER_VERSION:
					return GetFileOption<ushort>(option);
				case OptionItem.FILE_VER_TYPE:
					return GetFileOption<byte>(option);
				case OptionItem.FILE_VER_SYSID:
					return GetFileOption<Dictionary<VoiceEncodingAlgorithm, bool>>(option);
				default:
					return base.GetOption(option);
			}
		}

		/// <summary>
		/// Any one of the five resource getters fills all five lists at once, so a later call to
		/// another getter reuses the lists it finds instead of reading the sections again.
		/// </summary>
		public override List<ISectionItem> GetSpiResourceCvrSection() {
			if (spi_cvr_sections == null) {
				LoadResourceSection();
			}
			return spi_cvr_sections;
		}

		public override List<ISectionItem> GetSpiResourceLedStringSection() {
			if (spi_ledstring_sections == null) {
				LoadResourceSection();
			}
			return spi_ledstring_sections;
		}

		public override List<ISectionItem> GetSpiResourceRecordSection() {
			if (spi_record_sections == null) {
				LoadResourceSection();
			}
			return spi_record_sections;
		}

		public override IList<ISectionItem> GetSpiResourceSection() {
			if (spi_resource_sections == null) {
				LoadResourceSection();
			}
			return spi_resource_sections;
		}

		public override List<ISectionItem> GetSpiResourceVoiceTagSection() {
			if (spi_voicetag_sections == null) {
				LoadResourceSection();
			}
			return spi_voicetag_sections;
		}

		public override IList<ISectionItem> GetVoiceSection() {
			return GetSection<SpiVoiceSection>();
		}

		#endregion

		#region GetPins

		/// <summary>
		/// An SPI file reports exactly one pin, of type Unknown, and its options come from
		/// NoOptionPin, so every option lookup on that pin finds nothing.
		/// </summary>
		protected override List<IPinWarp> GetPinsFromFile() {
			return new List<IPinWarp> {new SpiPin(PinType.Unknown, new NoOptionPin())};
		}

		#endregion

		#region private

		/// <summary>
		/// Option source that holds no options.
		/// </summary>
		private class NoOptionPin : IOption {
			/// <summary>
			/// Returns null for every item and type; TryGetOption below always reports false, which
			/// lets callers treat each option as absent.
			/// </summary>
			public Option<T> GetOption<T>(OptionItem optionItem) {
				return null;
			}

			public bool TryGetOption<T>(OptionItem optionItem, out Option<T> result) {
				result = null;
				return false;
			}
		}

		/// <summary>
		/// Reads all five section kinds in one pass, so every cached list is set together.
		/// </summary>
		private void LoadResourceSection() {
			spi_resource_sections = GetSection<SpiUserDefinedSection>();
			spi_cvr_sections = GetSection<SpiCyberonVoiceRecognitionSection>();
			spi_record_sections = GetSection<SpiRecordSection>();
			spi_voicetag_sections = GetSection<SpiVoiceTagSection>();
			spi_ledstring_sections = GetSection<SpiLEDStringSection>();
		}

		#endregion
	}
	#endregion

	#region SpiPin

	internal class SpiPin : AbstractPin {
		public SpiPin(PinType pinType, IOption pin) : base(pinType, pin) {}

		/// <summary>
		/// The full name is an empty string rather than a name taken from the pin options.
		/// </summary>
		public override string GetFullName() {
			return string.Empty;
		}
	}

	#endregion

	#region StepItem

	/// <summary>
	/// A section item that also carries the sentence mode and step table type it was created with.
	/// </summary>
	internal class StepItem : SectionItem {
		private readonly SentencesModeType _mode;
		private readonly StepTableType _tableType;

		public StepItem(IOption sect, SentencesModeType mode, StepTableType tableType) : base(sect) {
			_mode = mode;
			_tableType = tableType;
		}

		/// <summary>
		/// Returns the enum value both as the typed result and as its integer code, for example a
		/// mode whose underlying value is 2 gives (mode, 2, ""). Other items return null, the same
		/// as in SectionItem.
		/// </summary>
		public override IResult GetExtOption(ExtOptionItem option) {
			switch (option) {
				case ExtOptionItem.SentenceMode:
					return new TypeResult<SentencesModeType>(_mode, (int) _mode, "");
				case ExtOptionItem.StepTableType:
					return new TypeResult<StepTableType>(_tableType, (int) _tableType, "");
				default:
					return null;
			}
		}
	}

	#endregion
}
