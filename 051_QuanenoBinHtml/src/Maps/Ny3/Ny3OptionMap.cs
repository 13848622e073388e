/*
 * Builds the field object behind each display item of the Ny3 HTML option map. CreateField
 * switches on a DP value and returns a newly constructed IOptionField. Project-info and title
 * items pass the IConfigImp to the field's constructor. Option, pin, voice, mute and sentence
 * items are built only from OptionItem keys, pin types, digit types or index arguments. The class
 * keeps no state, so calls can come in any order, and asking twice for the same item gives two
 * separate instances. Any value with no case returns null.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.OptionFields;
using Quaneno.Bin.Html.Core.OptionFields.Mode2nd;
using Quaneno.Bin.Html.Core.OptionFields.Ny3;
using Quaneno.Bin.Html.Core.OptionFields.Section;
using Quaneno.Bin.Html.Core.ProjectOption;

namespace Quaneno.Bin.Html.Maps.Ny3
{
    /// <summary>
    /// Adds no fields or members beyond the CreateField override, so each result depends only on
    /// the arguments of that one call.
    /// </summary>
    internal class Ny3OptionMap : AbstractOptionMap
    {
        /// <summary>
        /// Maps one DP value to the field that renders it. Each case either builds a field tied to
        /// one or more OptionItem keys, or builds a field that takes the config, or builds a column
        /// with fixed format arguments. The config argument is only forwarded to constructors and
        /// never read here, so cases that do not pass it ignore it entirely.
        /// </summary>
        protected override IOptionField CreateField( DP displayItem, IConfigImp config )
        {
            // Cases are grouped by section under comments, but order has no effect because each
            // case returns at once. For example, DP.PWM is matched and yields new
            // OptionField(OptionItem.General_PWM).
            switch( displayItem )
            {
            // Misc
            case DP.PI_NullSpace:
                // The Misc namespace is not among the using directives, so its types are written
                // with their full names here and below. Three DP values, PI_NullSpace, NullSpace
                // and Pin_NullSpace, each produce a NullOptionField.
                return new Quaneno.Bin.Html.Core.OptionFields.Misc.NullOptionField();
            case DP.PI_CodeNo:
                // The project-info fields from here through TrimOscField all receive the config,
                // unlike the General option fields that follow.
                return new Ny3CodeNoField( config );
            case DP.PI_Client:
                return new Client( config );
            case DP.PI_FileName:
                return new Filename( config );
            case DP.PI_ToolVersion:
                return new ToolVersion( config );
            case DP.PI_FileSize:
                return new FileSize( config );
            case DP.PI_FileChecksum:
                return new FileChecksum( config );
            case DP.PI_BuildDate:
                return new BuildDate( config );
            case DP.PI_CodeChecksum:
                return new Checksum( config );
            case DP.PI_NyCoderVersion:
                return new NyCoderVersion( config );
            case DP.PI_TrimOsc:
                return new Quaneno.Bin.Html.Core.OptionFields.Misc.TrimOscField( config );

            // General
            case DP.InternalFeedback:
                // Most General items follow this pattern: one DP value maps to an OptionField over
                // the OptionItem with the matching name. The exceptions are the cases that build
                // PwmKeyDebounceField, PinOption, PlaySpeedField, BinaryField or Ny3S64Field.
                return new OptionField( OptionItem.General_InternalFeedback );
            case DP.PWM:
                return new OptionField( OptionItem.General_PWM );
            case DP.LVR:
                return new OptionField( OptionItem.General_LVR );
            case DP.VoiceAlgorithm:
                return new OptionField( OptionItem.General_VoiceAlgorithm );
            case DP.PopInterrupt:
                // The OptionItem member is spelled General_PopInturrupt and must be used as
                // written, even though the DP value is spelled PopInterrupt.
                return new OptionField( OptionItem.General_PopInturrupt );
            case DP.TwoKeyPriority:
                return new OptionField( OptionItem.General_TwoKeyPriority );
            case DP.TableRandom:
                return new OptionField( OptionItem.General_TableRandom );
            case DP.PauseResume:
                return new OptionField( OptionItem.General_PauseResume );
            case DP.ModeSwitch:
                return new OptionField( OptionItem.General_ModeSwitch );
            case DP.ModeSwitchKey:
                return new OptionField( OptionItem.General_ModeSwitchKey );
            case DP.PowerOnPlay:
                return new OptionField( OptionItem.General_PowerOnPlay );
            case DP.PowerOnLoop:
                return new OptionField( OptionItem.General_PowerOnLoop );
            case DP.ToggleOnOff:
                return new OptionField( OptionItem.General_ToggleOnOff );
            case DP.ToggleOnOffKey:
                return new OptionField( OptionItem.General_ToggleOnOffKey );
            case DP.PwmOnOff:
                return new OptionField( OptionItem.General_PwmOnOff );
            case DP.PwmOnOffKey:
                return new OptionField( OptionItem.General_PwmOnOffKey );
            case DP.PwmPlayEnd:
                return new OptionField( OptionItem.General_PwmPlayEnd );
            case DP.PwmKeyDebounce:
                // Unlike the neighbouring PWM items, this case and PlaySpeed build dedicated field
                // types that take no OptionItem argument here.
                return new PwmKeyDebounceField();
            case DP.ScInput:
                return new OptionField( OptionItem.General_ScInput );
            case DP.MotorOutput:
                return new OptionField( OptionItem.General_MotorOutput );
            case DP.MotorRecover:
                return new OptionField( OptionItem.General_MotorRecover );
            case DP.MotorSensorInput:
                return new OptionField( OptionItem.General_MotorSensorInput );
            case DP.MotorRecoveringSignal:
                return new OptionField( OptionItem.General_MotorRecoveringSignal );
            case DP.NoiseTriggerIo4:
                // Both noise-trigger items use the same OptionItem and differ only in the pin
                // passed in, IO_4 here and OKY_1 in the next case.
                return new Quaneno.Bin.Html.Core.OptionFields.Mode2nd.PinOption( PinType.IO_4, OptionItem.General_NoiseTrigger );
            case DP.NoiseTriggerOky:
                return new Quaneno.Bin.Html.Core.OptionFields.Mode2nd.PinOption( PinType.OKY_1, OptionItem.General_NoiseTrigger );
            case DP.OKYSentence:
                return new OptionField( OptionItem.General_OKYSentence );
            case DP.PlaySpeed:
                return new PlaySpeedField();
            case DP.PlaySpeedFast:
                return new OptionField( OptionItem.General_PlaySpeedFast );
            case DP.SpecialSc:
                return new OptionField( OptionItem.General_SpecialSc );
            case DP.LoopEnd:
                return new OptionField( OptionItem.General_LoopEnd );
            case DP.EdgeLoop:
                return new OptionField( OptionItem.General_EdgeLoop );
            case DP.Voltage:
                return new OptionField( OptionItem.General_Voltage );
            case DP.AntiNoiseDebounce:
                return new OptionField( OptionItem.General_AntiNoisePulseTime );
            case DP.DeglitchLevel:
                return new OptionField( OptionItem.General_DeglitchLevel );
            case DP.Dsqn:
                return new OptionField( OptionItem.General_Dsqn );
            case DP.DSQN1:
                return new OptionField( OptionItem.General_DSQN1 );
            case DP.DSQN1_P1:
                return new OptionField( OptionItem.General_DSQN1_P1 );
            case DP.DSQN2:
                return new OptionField( OptionItem.General_DSQN2 );
            case DP.DSQN2_P1:
                return new OptionField( OptionItem.General_DSQN2_P1 );
            case DP.Busy1Gating:
                return new OptionField( OptionItem.General_Busy1Gating );
            case DP.LoopOnOff:
                return new OptionField( OptionItem.General_Toggle_Loop_ON_OFF );
            case DP.LvrAlwaysOn:
                return new OptionField( OptionItem.General_LVRAlwaysOn );
            case DP.TotalRom:
                return new OptionField( OptionItem.General_Total_ROM );
            case DP.RandomRc:
                return new OptionField( OptionItem.General_Random_RC );
            case DP.ScQio:
                return new OptionField( OptionItem.General_SC_QIO_Driving_current );
            case DP.OpCc:
                return new OptionField( OptionItem.General_OP_CC );
            case DP.PonbPmos:
                return new OptionField( OptionItem.General_PonB_PMOSON_Time );
            case DP.PowerOn:
                return new OptionField( OptionItem.General_PowerOn );
            case DP.Ny3L_O1Qio:
                // The three Ny3L QIO cases bind Pin_OutputType_QioOutputType to one fixed pin
                // each, IO_1, IO_2 and IO_3. Pin_QioOutputType below uses the same item through
                // AnyPinOption instead.
                return new Quaneno.Bin.Html.Core.OptionFields.Mode2nd.PinOption( PinType.IO_1, OptionItem.Pin_OutputType_QioOutputType );
            case DP.Ny3L_O2Qio:
                return new Quaneno.Bin.Html.Core.OptionFields.Mode2nd.PinOption( PinType.IO_2, OptionItem.Pin_OutputType_QioOutputType );
            case DP.Ny3L_Io3Qio:
                return new Quaneno.Bin.Html.Core.OptionFields.Mode2nd.PinOption( PinType.IO_3, OptionItem.Pin_OutputType_QioOutputType );
            case DP.OpFreq:
                // BinaryField comes from the Ny45 namespace, which is not imported, so it is fully
                // qualified. The arguments 4 and false are passed through unchanged.
                return new Quaneno.Bin.Html.Core.OptionFields.Ny45.BinaryField( OptionItem.General_OpFreq, 4, false );
            case DP.Opt0:
                return new OptionField( OptionItem.General_Opt0 );
            case DP.Opt1:
                return new OptionField( OptionItem.General_Opt1 );
            case DP.Opt2:
                return new OptionField( OptionItem.General_Opt2 );
            case DP.Opt3:
                return new OptionField( OptionItem.General_Opt3 );
            case DP.Ny3L_OpPwrOff:
                return new OptionField( OptionItem.General_OpPwrOff );
            case DP.DpolLoop:
                return new OptionField( OptionItem.General_DpolLoop );
            case DP.OkySentenceSequential:
                return new OptionField( OptionItem.General_OkySentenceSequential );
            case DP.S64:
                // S64 wraps the same OptionItem, General_OKYSentence, as the plain OKYSentence
                // case, but builds it as an Ny3S64Field.
                return new Ny3S64Field( OptionItem.General_OKYSentence );
            case DP.StbFunction:
                return new OptionField( OptionItem.General_StbFunction );
            case DP.KeyPressed:
                return new OptionField( OptionItem.General_KeyPressed );
            case DP.NullSpace:
                return new Quaneno.Bin.Html.Core.OptionFields.Misc.NullOptionField();

            // Pin Setting
            case DP.Pin_NullSpace:
                return new Quaneno.Bin.Html.Core.OptionFields.Misc.NullOptionField();
            case DP.Pin_Debounce:
                // Each Pin Setting case gives AnyPinOption an array of OptionItem keys. Every case
                // except Pin_TriggerMode passes a one-element array.
                return new AnyPinOption( new[] { OptionItem.Pin_Debounce } );
            case DP.Pin_InputType:
                return new AnyPinOption( new[] { OptionItem.Pin_InputType } );
            case DP.Pin_IoMode:
                return new AnyPinOption( new[] { OptionItem.Pin_IoMode } );
            case DP.Pin_OutputType:
                return new AnyPinOption( new[] { OptionItem.Pin_OutputType } );
            case DP.Pin_QioOutputType:
                return new AnyPinOption( new[] { OptionItem.Pin_OutputType_QioOutputType } );
            case DP.Pin_Reset:
                return new AnyPinOption( new[] { OptionItem.Pin_Reset } );
            case DP.Pin_SinkCurrent:
                return new AnyPinOption( new[] { OptionItem.Pin_SinkCurrent } );
            case DP.Pin_TriggerFunction:
                return new AnyPinOption( new[] { OptionItem.Pin_TriggerFunction } );
            case DP.Pin_TriggerMode:
                // Pin_TriggerMode is the only pin case with several keys. It passes
                // Pin_TriggerMode1, Pin_TriggerMode2 and Pin_TriggerMode3 in that order.
                return new AnyPinOption( new[] { OptionItem.Pin_TriggerMode1, OptionItem.Pin_TriggerMode2, OptionItem.Pin_TriggerMode3 } );
            case DP.Pin_OutputCurrent:
                return new AnyPinOption( new[] { OptionItem.Pin_OutputCurrent } );
            case DP.Pin_ConstantSink:
                return new AnyPinOption( new[] { OptionItem.Pin_ConstantSink } );

            // 2nd mode
            case DP.ModeSwitchAs:
                // ModeSwitchAs builds the same field as the General ModeSwitchKey case, since both
                // use OptionItem.General_ModeSwitchKey.
                return new OptionField( OptionItem.General_ModeSwitchKey );
            case DP.IO1Debounce2nd:
                // Second-mode items come in pairs for each pin, IO_1 to IO_4, then OKY_1 and
                // OKY_2. The debounce item is a PinOption over Mode2nd_Pin_Debounce, and the
                // trigger mode item is a Mode2NdTriggerOption that takes only the pin.
                return new Quaneno.Bin.Html.Core.OptionFields.Mode2nd.PinOption( PinType.IO_1, OptionItem.Mode2nd_Pin_Debounce );
            case DP.IO1TriggerMode2nd:
                return new Mode2NdTriggerOption( PinType.IO_1 );
            case DP.IO2Debounce2nd:
                return new Quaneno.Bin.Html.Core.OptionFields.Mode2nd.PinOption( PinType.IO_2, OptionItem.Mode2nd_Pin_Debounce );
            case DP.IO2TriggerMode2nd:
                return new Mode2NdTriggerOption( PinType.IO_2 );
            case DP.IO3Debounce2nd:
                return new Quaneno.Bin.Html.Core.OptionFields.Mode2nd.PinOption( PinType.IO_3, OptionItem.Mode2nd_Pin_Debounce );
            case DP.IO3TriggerMode2nd:
                return new Mode2NdTriggerOption( PinType.IO_3 );
            case DP.IO4Debounce2nd:
                return new Quaneno.Bin.Html.Core.OptionFields.Mode2nd.PinOption( PinType.IO_4, OptionItem.Mode2nd_Pin_Debounce );
            case DP.IO4TriggerMode2nd:
                return new Mode2NdTriggerOption( PinType.IO_4 );
            case DP.Oky1Debounce2nd:
                return new Quaneno.Bin.Html.Core.OptionFields.Mode2nd.PinOption( PinType.OKY_1, OptionItem.Mode2nd_Pin_Debounce );
            case DP.Oky1TriggerMode2nd:
                return new Mode2NdTriggerOption( PinType.OKY_1 );
            case DP.Oky2Debounce2nd:
                return new Quaneno.Bin.Html.Core.OptionFields.Mode2nd.PinOption( PinType.OKY_2, OptionItem.Mode2nd_Pin_Debounce );
            case DP.Oky2TriggerMode2nd:
                return new Mode2NdTriggerOption( PinType.OKY_2 );
            case DP.PopInturrupt2nd:
                // Uses the Mode2nd OptionItem, which is separate from the General_PopInturrupt
                // item used by the General PopInterrupt case.
                return new OptionField( OptionItem.Mode2nd_PopInturrupt );


            // Voice
            case DP.VoiceIndexDecimal:
                // Index columns take a prefix string, a DigiType and the number 3. The decimal and
                // hex variants differ only in the DigiType. The voice cases use the prefix "V" and
                // the mute cases use "M".
                return new IndexColumn( "V", DigiType.Decimal, 3 );
            case DP.VoiceIndexHex:
                return new IndexColumn( "V", DigiType.Hex, 3 );
            case DP.VoiceFile:
                // The false argument is passed the same way to every TableColumn in this method.
                return new TableColumn( OptionItem.Voice_File, false );
            case DP.VoiceSr:
                return new SampleRateColumn( OptionItem.Voice_SR );
            case DP.VoicePlaySpeed:
                return new VoicePlaySpeedColumn();
            case DP.VoiceFactor:
                return new TableColumn( OptionItem.Voice_F, false );
            case DP.VoiceRomSize:
                // Both ROM sizes are built in two forms, RomSizeColumn and InternalRomSizeColumn,
                // over the same pair of OptionItem keys, Voice_ROM_SIZE and Voice_OTP_ROM_SIZE.
                return new RomSizeColumn( OptionItem.Voice_ROM_SIZE );
            case DP.VoiceOtpRomSize:
                return new RomSizeColumn( OptionItem.Voice_OTP_ROM_SIZE );
            case DP.VoiceRomSizeInternal:
                return new InternalRomSizeColumn( OptionItem.Voice_ROM_SIZE );
            case DP.VoiceOtpRomSizeInternal:
                return new InternalRomSizeColumn( OptionItem.Voice_OTP_ROM_SIZE );
            case DP.VoiceTime:
                return new VoiceTimeColumn();
            case DP.VoiceMuteLength:
                return new VoiceMuteLengthColumn();
            case DP.VoiceMuteTime:
                return new VoiceMuteTimeColumn();
            case DP.VoiceJumpRom:
                // The jump ROM and test jump ROM items are the only voice items built as
                // HexTableColumn.
                return new HexTableColumn( OptionItem.Voice_JumpRom );
            case DP.VoiceTestJumpRom:
                return new HexTableColumn( OptionItem.Voice_TestJumpRom );

            // Mute
            case DP.MuteIndexDecimal:
                return new IndexColumn( "M", DigiType.Decimal, 3 );
            case DP.MuteIndexHex:
                return new IndexColumn( "M", DigiType.Hex, 3 );
            case DP.MutePlaySpeed:
                // This is the same VoicePlaySpeedColumn type used by the VoicePlaySpeed and
                // Sent_PlaySpeed cases, created with no arguments.
                return new VoicePlaySpeedColumn();
            case DP.MuteLength:
                // The mute length reuses RomSizeColumn, but over OptionItem.Mute_Length instead of
                // a voice ROM size item.
                return new RomSizeColumn( OptionItem.Mute_Length );
            case DP.MuteTime:
                return new MuteTimeColumn();

            // Misc
            case DP.Misc_SectionSubTitle:
                // Of the subtitle fields, only the general section subtitle takes the config. The
                // voice and mute subtitle fields are built without arguments.
                return new Ny3SectionSubTitle( config );
            case DP.Misc_VoiceSectionSubTitle:
                return new Ny3VoiceSubTitleField();
            case DP.Misc_MuteSectionSubTitle:
                return new Ny3MuteSubTitleField();
            case DP.Misc_MaxSentenceLength:
                return new Quaneno.Bin.Html.Core.OptionFields.Misc.MaxSentenceLength();
            case DP.Misc_MaxStepCount:
                // The maximum step count is a plain OptionField over the Sentence_MaxStepCount
                // key, while MaxSentenceLength is a Misc type built with no arguments.
                return new OptionField( OptionItem.Sentence_MaxStepCount );

            // Project Info
            case DP.PI_Title:
                // Title, subtitle and note are Ny3-specific fields, and each is given the config.
                return new Ny3DocTitleField( config );
            case DP.PI_SubTitle:
                return new Ny3DocSubTitleField( config );
            case DP.PI_Note:
                return new Ny3NoteTextField( config );

            // Sentence
            case DP.Sent_StepIndexDecimal:
                // Step index columns use the IndexColumn overload with no prefix string, passing
                // only the DigiType and 3.
                return new IndexColumn( DigiType.Decimal, 3 );
            case DP.Sent_StepIndexHex:
                return new IndexColumn( DigiType.Hex, 3 );
            case DP.Sent_Sentence:
                return new TableColumn( OptionItem.Sentence_Sentence, false );
            case DP.Sent_Order:
                return new SentenceOrderColumn();
            case DP.Sent_SectionHex:
                // The sentence section columns get the characters 'V' and 'M', matching the
                // prefixes of the voice and mute index columns, and differ only in DigiType.
                return new SentenceTableColumn( DigiType.Hex, new[] { 'V', 'M' } );
            case DP.Sent_SectionDecimal:
                return new SentenceTableColumn( DigiType.Decimal, new[] { 'V', 'M' } );
            case DP.Sent_PlaySpeed:
                return new VoicePlaySpeedColumn();
            case DP.Sent_O1:
                return new TableColumn( OptionItem.Sentence_O1, false );
            case DP.Sent_O2:
                return new TableColumn( OptionItem.Sentence_O2, false );
            case DP.Sent_O3:
                return new TableColumn( OptionItem.Sentence_O3, false );
            case DP.Sent_O4:
                return new TableColumn( OptionItem.Sentence_O4, false );
            case DP.Sent_Oky1:
                return new TableColumn( OptionItem.Sentence_OKY1, false );
            case DP.Sent_Oky2:
                return new TableColumn( OptionItem.Sentence_OKY2, false );
            case DP.Sent_Invert:
                return new TableColumn( OptionItem.Sentence_Invert, false );
            case DP.Sent_TotalTime:
                return new StepTimeColumn();
            case DP.Sent_Ny3CbTotalTime:
                // Two total-time columns exist: the general StepTimeColumn and the Ny3Cb variant.
                // Which one appears depends only on the DP value requested.
                return new Ny3CbStepTimeColumn();
            case DP.Sent_TriggerPinFunc:
                // The plain and _2nd trigger pin function cases both construct TriggerPinField
                // with no arguments, so they produce identical fields.
                return new TriggerPinField();
            case DP.Sent_TriggerPinFunc_2nd:
                return new TriggerPinField();
            case DP.Sent_TriggerPinRange:
                // The range fields take an integer argument: 0 for the plain case and 1 for the
                // _2nd case.
                return new TriggerRangeField( 0 );
            case DP.Sent_TriggerPinRange_2nd:
                return new TriggerRangeField( 1 );
            case DP.Sent_IoRange:
                // Each range field pairs an ON key with its matching OFF key. The _2nd cases swap
                // in the _2ND variants of the same pair, for IO, POP and JUMP.
                return new IoSentenceRangeField( OptionItem.Sentence_IO_ON, OptionItem.Sentence_IO_OFF );
            case DP.Sent_IoRange_2nd:
                return new IoSentenceRangeField( OptionItem.Sentence_IO_ON_2ND, OptionItem.Sentence_IO_OFF_2ND );
            case DP.Sent_PopRange:
                return new IoSentenceRangeField( OptionItem.Sentence_POP_ON, OptionItem.Sentence_POP_OFF );
            case DP.Sent_PopRange_2nd:
                return new IoSentenceRangeField( OptionItem.Sentence_POP_ON_2ND, OptionItem.Sentence_POP_OFF_2ND );
            case DP.Sent_JumpRange:
                return new IoSentenceRangeField( OptionItem.Sentence_JUMP_ON, OptionItem.Sentence_JUMP_OFF );
            case DP.Sent_JumpRange_2nd:
                return new IoSentenceRangeField( OptionItem.Sentence_JUMP_ON_2ND, OptionItem.Sentence_JUMP_OFF_2ND );
            // Any DP value without a case here, including values added to DP later, yields null
            // instead of throwing. An item gets no field from this map until a case is added for
            // it.
            default:
                return null;
            }
        }
    }
}
