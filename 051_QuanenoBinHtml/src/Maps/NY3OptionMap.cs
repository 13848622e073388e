/*
 * Maps each display item enumerated by DP to the option field object that presents it, by
 * overriding the factory method of AbstractOptionMap. The single switch in CreateField hands out
 * fields by family: project-info and title items get dedicated classes built from the ConfigData,
 * plain settings get a generic OptionField bound to one OptionItem, per-pin settings get PinOption
 * or AnyPinOption, and voice, mute and sentence tables get column classes. Each call constructs a
 * fresh field object, and any DP value without a case produces null.
 */
namespace Quaneno.Bin.Html.Maps
{
	using Quaneno.Bin.Core;
	using ConfigData = Quaneno.Bin.Html.ConfigData;
	using Quaneno.Bin.Core.Options;
	using Quaneno.Bin.Html.OptionFields;
	using Quaneno.Bin.Html.OptionFields.Misc;
	using Quaneno.Bin.Html.OptionFields.Mode2nd;
	using Quaneno.Bin.Html.OptionFields.Ny3;
	using Quaneno.Bin.Html.OptionFields.Ny45;
	using Quaneno.Bin.Html.OptionFields.Section;
	using Quaneno.Bin.Html.ProjectOption;

	/// <summary>
	/// Quaneno3 オプションマップ
	/// </summary>
	class NY3OptionMap : AbstractOptionMap
	{
		/// <summary>
		/// Returns a new field for the given display item, or null when the item has no case. Only
		/// the project-info, title, note, warning and section-subtitle fields receive the config
		/// argument; every other field is built from OptionItem, PinType or formatting arguments
		/// alone, so changes to ConfigData only reach those config-taking fields.
		/// </summary>
		protected override IOptionField CreateField(DP displayItem, ConfigData config)
		{
			// Cases are grouped by purpose rather than by enum order: project info, single
			// options, pin options, second-mode pin settings, table columns, miscellaneous items,
			// document text and sentence-table columns.
			switch (displayItem)
			{
				// Placeholder items map to NullOptionField; DP.NullSpace and DP.Pin_NullSpace
				// further down do the same, so all three spacer items produce the same kind of
				// field.
				case DP.PI_NullSpace:
					return new NullOptionField();

				case DP.PI_CodeNo:
					return new Ny3CodeNoField(config);

				case DP.PI_Client:
					return new Client(config);

				case DP.PI_FileName:
					return new Filename(config);

				case DP.PI_ToolVersion:
					return new ToolVersion(config);

				case DP.PI_FileSize:
					return new FileSize(config);

				case DP.PI_FileChecksum:
					return new FileChecksum(config);

				case DP.PI_BuildDate:
					return new BuildDate(config);

				case DP.PI_CodeChecksum:
					return new Checksum(config);

				case DP.PI_NyCoderVersion:
					return new NyCoderVersion(config);

				case DP.PI_TrimOsc:
					return new TrimOscField(config);

				// From here on each plain setting is wrapped in an OptionField keyed by the
				// OptionItem of the same or a closely matching name; the field is chosen only by
				// that key.
				case DP.AntiNoiseDebounce:
					return new OptionField(OptionItem.AntiNoiseDebounce);

				case DP.Busy1Gating:
					return new OptionField(OptionItem.Busy1Gating);

				case DP.DeglitchLevel:
					return new OptionField(OptionItem.DeglitchLevel);

				case DP.DpolLoop:
					return new OptionField(OptionItem.DpolLoop);

				case DP.Dsqn:
					return new OptionField(OptionItem.Dsqn);

				case DP.DSQN1:
					return new OptionField(OptionItem.DSQN1);

				case DP.DSQN1_P1:
					return new OptionField(OptionItem.DSQN1_P1);

				case DP.DSQN2:
					return new OptionField(OptionItem.DSQN2);

				case DP.DSQN2_P1:
					return new OptionField(OptionItem.DSQN2_P1);

				case DP.EdgeLoop:
					return new OptionField(OptionItem.EdgeLoop);

				case DP.InternalFeedback:
					return new OptionField(OptionItem.InternalFeedback);

				case DP.KeyPressed:
					return new OptionField(OptionItem.KeyPressed);

				case DP.LoopEnd:
					return new OptionField(OptionItem.LoopEnd);

				case DP.LoopOnOff:
					return new OptionField(OptionItem.LoopOnOff);

				case DP.LVR:
					return new OptionField(OptionItem.LVR);

				case DP.LvrAlwaysOn:
					return new OptionField(OptionItem.LvrAlwaysOn);

				case DP.LvrLevel:
					return new OptionField(OptionItem.LvrLevel);

				case DP.ModeSwitch:
					return new OptionField(OptionItem.ModeSwitch);

				case DP.ModeSwitchKey:
					return new OptionField(OptionItem.ModeSwitchKey);

				case DP.MotorOutput:
					return new OptionField(OptionItem.MotorOutput);

				case DP.MotorRecover:
					return new OptionField(OptionItem.MotorRecover);

				case DP.MotorRecoveringSignal:
					return new OptionField(OptionItem.MotorRecoveringSignal);

				case DP.MotorSensorInput:
					return new OptionField(OptionItem.MotorSensorInput);

				// Both noise-trigger items use the same OptionItem and differ only in the PinType,
				// so the pin decides which value the field reads.
				case DP.NoiseTriggerIo4:
					return new PinOption(PinType.Io4, OptionItem.NoiseTrigger1);

				case DP.NoiseTriggerOky:
					return new PinOption(PinType.Oky, OptionItem.NoiseTrigger1);

				// The three Ny3L QIO items share NY3_QIO_OUTPUT_TYPE and are told apart by pin:
				// Io3, Io1 and Io2 respectively.
				case DP.Ny3L_Io3Qio:
					return new PinOption(PinType.Io3, OptionItem.NY3_QIO_OUTPUT_TYPE);

				case DP.Ny3L_O1Qio:
					return new PinOption(PinType.Io1, OptionItem.NY3_QIO_OUTPUT_TYPE);

				case DP.Ny3L_O2Qio:
					return new PinOption(PinType.Io2, OptionItem.NY3_QIO_OUTPUT_TYPE);

				case DP.Ny3L_OpPwrOff:
					return new OptionField(OptionItem.Ny3L_OP_PWROFF);

				case DP.OKYSentence:
					return new OptionField(OptionItem.OKYSentence);

				case DP.OkySentenceSequential:
					return new OptionField(OptionItem.OkySentenceSequential);

				case DP.OneWire:
					return new OptionField(OptionItem.OneWire);

				case DP.OneWireKey:
					return new OptionField(OptionItem.OneWireKey);

				case DP.OpCc:
					return new OptionField(OptionItem.OpCc);

				case DP.OpFreq:
					// The only BinaryField in this map; it is the one option built with extra
					// arguments (4 and false) instead of the plain OptionField wrapper.
					return new BinaryField(OptionItem.OpFreq, 4, false);

				case DP.Opt0:
					return new OptionField(OptionItem.Opt0);

				case DP.Opt1:
					return new OptionField(OptionItem.Opt1);

				case DP.Opt2:
					return new OptionField(OptionItem.Opt2);

				case DP.Opt3:
					return new OptionField(OptionItem.Opt3);

				case DP.PauseResume:
					return new OptionField(OptionItem.PauseResume);

				// Play speed uses its own field class with no OptionItem argument, unlike the
				// PlaySpeedFast option just below.
				case DP.PlaySpeed:
					return new PlaySpeedField();

				case DP.PlaySpeedFast:
					return new OptionField(OptionItem.PlaySpeedFast);

				case DP.PonbPmos:
					return new OptionField(OptionItem.PonbPmos);

				case DP.PopInterrupt:
					return new OptionField(OptionItem.PopInterrupt);

				case DP.PowerOn:
					return new OptionField(OptionItem.PowerOn);

				case DP.PowerOnLoop:
					return new OptionField(OptionItem.PowerOnLoop);

				case DP.PowerOnPlay:
					return new OptionField(OptionItem.PowerOnPlay);

				case DP.PWM:
					return new OptionField(OptionItem.PWM);

				case DP.PWMAntiNoise:
					return new OptionField(OptionItem.PWMAntiNoise);

				case DP.PwmKeyDebounce:
					return new PwmKeyDebounceField();

				case DP.PwmOnOff:
					return new OptionField(OptionItem.PwmOnOff);

				case DP.PwmOnOffKey:
					return new OptionField(OptionItem.PwmOnOffKey);

				case DP.PwmPlayEnd:
					return new OptionField(OptionItem.PwmPlayEnd);

				case DP.RandomRc:
					return new OptionField(OptionItem.RandomRc);

				// DP.S64 is built on OptionItem.OKYSentence, the same item as DP.OKYSentence, but
				// through the Ny3S64Field class instead of OptionField.
				case DP.S64:
					return new Ny3S64Field(OptionItem.OKYSentence);

				case DP.ScInput:
					return new OptionField(OptionItem.ScInput);

				case DP.ScQio:
					return new OptionField(OptionItem.ScQio);

				case DP.SpecialSc:
					return new OptionField(OptionItem.SpecialSc);

				case DP.StbFunction:
					return new OptionField(OptionItem.StbFunction);

				case DP.TableRandom:
					return new OptionField(OptionItem.TableRandom);

				case DP.ToggleOnOff:
					return new OptionField(OptionItem.ToggleOnOff);

				case DP.ToggleOnOffKey:
					return new OptionField(OptionItem.ToggleOnOffKey);

				case DP.TotalRom:
					return new OptionField(OptionItem.TotalRom);

				case DP.TwoKeyPriority:
					return new OptionField(OptionItem.TwoKeyPriority);

				case DP.VoiceAlgorithm:
					return new OptionField(OptionItem.VoiceAlgorithm);

				case DP.Voltage:
					return new OptionField(OptionItem.Voltage);

				case DP.NullSpace:
					return new NullOptionField();

				case DP.Pin_NullSpace:
					return new NullOptionField();

				// AnyPinOption takes an array of OptionItem values and is not tied to a single
				// PinType, unlike PinOption.
				case DP.Pin_Debounce:
					return new AnyPinOption(new[] { OptionItem.Debounce });

				case DP.Pin_InputType:
					return new AnyPinOption(new[] { OptionItem.InputType });

				case DP.Pin_IoMode:
					return new AnyPinOption(new[] { OptionItem.IO });

				case DP.Pin_OutputType:
					return new AnyPinOption(new[] { OptionItem.OutputType });

				case DP.Pin_QioOutputType:
					return new AnyPinOption(new[] { OptionItem.NY3_QIO_OUTPUT_TYPE });

				case DP.Pin_Reset:
					return new AnyPinOption(new[] { OptionItem.ResetFunction });

				case DP.Pin_SinkCurrent:
					return new AnyPinOption(new[] { OptionItem.SinkCurrent });

				case DP.Pin_TriggerFunction:
					return new AnyPinOption(new[] { OptionItem.TriggerFunc });

				// Trigger mode is the one pin setting that passes three items to AnyPinOption;
				// every other Pin_ case passes a one-element array.
				case DP.Pin_TriggerMode:
					return new AnyPinOption(new[] { OptionItem.TriggerMode, OptionItem.TriggerMode_2nd, OptionItem.TiggerMode });

				case DP.Pin_OutputCurrent:
					return new AnyPinOption(new[] { OptionItem.NOMINAL_CURRENT });

				case DP.Pin_ConstantSink:
					return new AnyPinOption(new[] { OptionItem.OK_sink });

				// ModeSwitchAs is built on the same OptionItem.ModeSwitchKey as DP.ModeSwitchKey,
				// so the two display items yield equivalent fields.
				case DP.ModeSwitchAs:
					return new OptionField(OptionItem.ModeSwitchKey);

				// Second-mode settings come in pairs per pin: debounce uses PinOption with
				// DEBOUNCE_Io, trigger mode uses Mode2NdTriggerOption, for Io1 to Io4, Oky and
				// Oky2.
				case DP.IO1Debounce2nd:
					return new PinOption(PinType.Io1, OptionItem.DEBOUNCE_Io);

				case DP.IO1TriggerMode2nd:
					return new Mode2NdTriggerOption(PinType.Io1);

				case DP.IO2Debounce2nd:
					return new PinOption(PinType.Io2, OptionItem.DEBOUNCE_Io);

				case DP.IO2TriggerMode2nd:
					return new Mode2NdTriggerOption(PinType.Io2);

				case DP.IO3Debounce2nd:
					return new PinOption(PinType.Io3, OptionItem.DEBOUNCE_Io);

				case DP.IO3TriggerMode2nd:
					return new Mode2NdTriggerOption(PinType.Io3);

				case DP.IO4Debounce2nd:
					return new PinOption(PinType.Io4, OptionItem.DEBOUNCE_Io);

				case DP.IO4TriggerMode2nd:
					return new Mode2NdTriggerOption(PinType.Io4);

				case DP.Oky1Debounce2nd:
					return new PinOption(PinType.Oky, OptionItem.DEBOUNCE_Io);

				case DP.Oky1TriggerMode2nd:
					return new Mode2NdTriggerOption(PinType.Oky);

				case DP.Oky2Debounce2nd:
					return new PinOption(PinType.Oky2, OptionItem.DEBOUNCE_Io);

				case DP.Oky2TriggerMode2nd:
					return new Mode2NdTriggerOption(PinType.Oky2);

				case DP.PopInturrupt2nd:
					return new OptionField(OptionItem.PopInturrupt_2nd);

				// Voice and mute index columns differ only in the "V" or "M" string, and the
				// decimal and hex variants only in the DigiType; all pass 3 as the last argument.
				case DP.VoiceIndexDecimal:
					return new IndexColumn("V", DigiType.Decimal, 3);

				case DP.VoiceIndexHex:
					return new IndexColumn("V", DigiType.Hex, 3);

				case DP.VoiceFile:
					return new TableColumn(OptionItem.VoiceFile);

				case DP.VoiceSr:
					// VoicePlaySpeedColumn(1) is also built for DP.MutePlaySpeed and
					// DP.Sent_PlaySpeed, so the same column type serves the voice, mute and
					// sentence tables.
					return new SampleRateColumn(OptionItem.VoiceSR, 1);

				case DP.VoicePlaySpeed:
					return new VoicePlaySpeedColumn(1);

				case DP.VoiceFactor:
					return new TableColumn(OptionItem.VoiceFactor);

				// ROM size columns come in two forms over the same OptionItem: NumberHexColumn for
				// the plain items and InternalRomSizeColumn for the Internal variants below.
				case DP.VoiceRomSize:
					return new NumberHexColumn(OptionItem.VoiceRomSize);

				case DP.VoiceOtpRomSize:
					return new NumberHexColumn(OptionItem.VoiceOtpRomSize);

				case DP.VoiceRomSizeInternal:
					return new InternalRomSizeColumn(OptionItem.VoiceRomSize);

				case DP.VoiceOtpRomSizeInternal:
					return new InternalRomSizeColumn(OptionItem.VoiceOtpRomSize);

				case DP.VoiceTime:
					return new VoiceTimeColumn();

				case DP.VoiceMuteLength:
					return new VoiceMuteLengthColumn();

				case DP.VoiceMuteTime:
					return new VoiceMuteTimeColumn();

				// Jump ROM values use HexTableColumn, whereas VoiceFile and VoiceFactor above use
				// the plain TableColumn.
				case DP.VoiceJumpRom:
					return new HexTableColumn(OptionItem.VoiceJumpRom);

				case DP.VoiceTestJumpRom:
					return new HexTableColumn(OptionItem.VoiceTestJumpRom);

				case DP.MuteIndexDecimal:
					return new IndexColumn("M", DigiType.Decimal, 3);

				case DP.MuteIndexHex:
					return new IndexColumn("M", DigiType.Hex, 3);

				case DP.MutePlaySpeed:
					return new VoicePlaySpeedColumn(1);

				case DP.MuteLength:
					return new NumberHexColumn(OptionItem.MuteLength);

				case DP.MuteTime:
					return new MuteTimeColumn();

				case DP.Misc_SectionSubTitle:
					return new Ny3SectionSubTitle(config);

				case DP.Misc_VoiceSectionSubTitle:
					return new Ny3VoiceSubTitleField();

				case DP.Misc_MuteSectionSubTitle:
					return new Ny3MuteSubTitleField();

				// The OKY1 and OKY2 maximum-sentence-length items both construct a parameterless
				// MaxSentenceLength, so nothing passed here tells the two fields apart.
				case DP.Misc_OKY1_MaxSentenceLength:
					return new MaxSentenceLength();

				case DP.Misc_OKY2_MaxSentenceLength:
					return new MaxSentenceLength();

				case DP.Misc_MaxStepCount:
					return new OptionField(OptionItem.MaxStepCount);

				// Document title, subtitle, note and IC warning all take config, like the
				// project-info fields at the top.
				case DP.PI_Title:
					return new Ny3DocTitleField(config);

				case DP.PI_SubTitle:
					return new Ny3DocSubTitleField(config);

				case DP.PI_Note:
					return new Ny3NoteTextField(config);

				case DP.PI_IC_Warning:
					return new IcWarningField(config);

				// Sentence step indexes use the IndexColumn overload without a prefix string,
				// unlike the "V" and "M" index columns.
				case DP.Sent_StepIndexDecimal:
					return new IndexColumn(DigiType.Decimal, 3);

				case DP.Sent_StepIndexHex:
					return new IndexColumn(DigiType.Hex, 3);

				case DP.Sent_Sentence:
					return new TableColumn(OptionItem.Sentence);

				case DP.Sent_Order:
					return new SentenceOrderColumn();

				// The character set { 'V', 'M' } matches the prefixes given to the voice and mute
				// index columns; hex and decimal variants differ only in DigiType.
				case DP.Sent_SectionHex:
					return new SentenceTableColumn(DigiType.Hex, new[] { 'V', 'M' });

				case DP.Sent_SectionDecimal:
					return new SentenceTableColumn(DigiType.Decimal, new[] { 'V', 'M' });

				case DP.Sent_PlaySpeed:
					return new VoicePlaySpeedColumn(1);

				// Output columns O1 to O4, Oky and Oky2 are plain TableColumns, each bound to its
				// own OptionItem.
				case DP.Sent_O1:
					return new TableColumn(OptionItem.O1);

				case DP.Sent_O2:
					return new TableColumn(OptionItem.O2);

				case DP.Sent_O3:
					return new TableColumn(OptionItem.O3);

				case DP.Sent_O4:
					return new TableColumn(OptionItem.O4);

				case DP.Sent_Oky1:
					return new TableColumn(OptionItem.Oky);

				case DP.Sent_Oky2:
					return new TableColumn(OptionItem.Oky2);

				// The Invert column reads OptionItem.Prop0, not an item named after inversion.
				case DP.Sent_Invert:
					return new TableColumn(OptionItem.Prop0);

				case DP.Sent_TotalTime:
					return new StepTimeColumn();

				case DP.Sent_Ny3CbTotalTime:
					return new Ny3CbStepTimeColumn();

				// Both trigger-pin function items construct the same TriggerPinField with no
				// argument, whereas the range items below pass 0 or 1 to TriggerRangeField to
				// select first or second mode.
				case DP.Sent_TriggerPinFunc:
					return new TriggerPinField();

				case DP.Sent_TriggerPinFunc_2nd:
					return new TriggerPinField();

				case DP.Sent_TriggerPinRange:
					return new TriggerRangeField(0);

				case DP.Sent_TriggerPinRange_2nd:
					return new TriggerRangeField(1);

				// Each range field gets a pair of items, the base item and its "2" counterpart;
				// the _2nd variants pass the second-mode versions of both.
				case DP.Sent_IoRange:
					return new IoSentenceRangeField(OptionItem.IORange, OptionItem.IORange2);

				case DP.Sent_IoRange_2nd:
					return new IoSentenceRangeField(OptionItem.IORange_2nd, OptionItem.IORange2_2nd);

				case DP.Sent_PopRange:
					return new IoSentenceRangeField(OptionItem.PopRange, OptionItem.PopRange2);

				case DP.Sent_PopRange_2nd:
					return new IoSentenceRangeField(OptionItem.PopRange_2nd, OptionItem.PopRange2_2nd);

				case DP.Sent_JumpRange:
					return new IoSentenceRangeField(OptionItem.JumpRange, OptionItem.JumpRange2);

				case DP.Sent_JumpRange_2nd:
					return new IoSentenceRangeField(OptionItem.JumpRange_2nd, OptionItem.JumpRange2_2nd);
			}

			// Any DP value not handled above ends here, so adding a display item to the enum gives
			// null from this map until a case is written for it.
			return null;
		}
	}
}
