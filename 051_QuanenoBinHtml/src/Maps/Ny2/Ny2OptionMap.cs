/*
 * Maps each DP display item to a new field object that renders it in the Ny2 HTML output, by
 * overriding the CreateField hook that AbstractOptionMap declares. The switch groups its cases by
 * region. Project-information fields read from the IConfigImp passed in. Option and pin fields
 * wrap one or more OptionItem keys. Section cells become table-column objects, and the
 * quick-trigger matrix cells become MatrixField or MatrixOkyField. The class keeps no state
 * between calls, so the same DP can be asked for repeatedly and each call builds its field afresh,
 * while a DP with no case yields null.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.OptionFields;
using Quaneno.Bin.Html.Core.OptionFields.Ny2;
using Quaneno.Bin.Html.Core.OptionFields.Section;
using Quaneno.Bin.Html.Core.ProjectOption;
using Quaneno.Bin.Html.Core.OptionFields.Misc;

namespace Quaneno.Bin.Html.Maps.Ny2
{
  /// <summary>
  /// Has no fields and only the one override, so instances are interchangeable and all Ny2-specific
  /// behaviour lives in the mapping choices below.
  /// </summary>
  class Ny2OptionMap : AbstractOptionMap
  {
    /// <summary>
    /// Every case that returns a field returns a freshly constructed object, so callers never share
    /// a field instance between two requests. The config argument reaches only the
    /// project-information, title, note and section-subtitle fields; option, pin, section and
    /// matrix fields are built without it. The method returns null only through the default branch.
    /// </summary>
    protected override IOptionField CreateField(DP displayItem, IConfigImp config)
    {
      // C# allows falling into the next label only from an empty case label, so each non-empty
      // case here ends in its own return, and a shared result needs stacked labels.
      switch (displayItem)
      {

        #region DP.Project
        // Both null-space items share this one return through stacked labels. Each call still gets
        // its own NullOptionField, which fills a layout slot without reading config or any option
        // key.
        case DP.PI_NullSpace:
        case DP.NullSpace:
          return new NullOptionField();
        // Each project-information field receives config at construction, so it depends on the
        // config object handed to this call rather than on any option key.
        case DP.PI_CodeNo: return new CodeNo(config);
        case DP.PI_Client: return new Client(config);
        case DP.PI_FileName: return new Filename(config);
        case DP.PI_ToolVersion: return new ToolVersion(config);
        case DP.PI_FileSize: return new FileSize(config);
        case DP.PI_FileChecksum: return new FileChecksum(config);
        case DP.PI_BuildDate: return new BuildDate(config);
        case DP.PI_CodeChecksum: return new Checksum(config);
        case DP.PI_NyCoderVersion: return new NyCoderVersion(config);
        case DP.PI_TrimOsc: return new TrimOscField(config);
        #endregion


        #region DP.Options
        // Each general option is a plain OptionField keyed by one OptionItem, so what is displayed
        // is decided by the key, not by the DP label. The key is written with its full namespace
        // here, while later regions use the short OptionItem name from the same using directives.
        case DP.AlarmInput: return new OptionField(Quaneno.Bin.Core.OptionItem.AlarmInput);
        case DP.AlarmIo1Loop: return new OptionField(Quaneno.Bin.Core.OptionItem.AlarmIo1Loop);
        case DP.AlarmSnooze: return new OptionField(Quaneno.Bin.Core.OptionItem.AlarmSnooze);
        case DP.D64Off: return new OptionField(Quaneno.Bin.Core.OptionItem.D64Off);
        case DP.Dopm8S4: return new OptionField(Quaneno.Bin.Core.OptionItem.DoPm8s4);
        case DP.EdgeLoop1: return new OptionField(Quaneno.Bin.Core.OptionItem.EdgeLoop1);
        case DP.EdgeLoop2: return new OptionField(Quaneno.Bin.Core.OptionItem.EdgeLoop2);
        case DP.EdgeLoop: return new OptionField(Quaneno.Bin.Core.OptionItem.EdgeLoop);
        // DP.EnLvr and DP.LVR further down both wrap OptionItem.Lvr, so either display item shows
        // the same stored option value.
        case DP.EnLvr: return new OptionField(Quaneno.Bin.Core.OptionItem.Lvr);
        case DP.InternalFeedback1: return new OptionField(Quaneno.Bin.Core.OptionItem.InternalFeedback1);
        case DP.InternalFeedback2: return new OptionField(Quaneno.Bin.Core.OptionItem.InternalFeedback2);
        case DP.InternalFeedbackPath1: return new OptionField(Quaneno.Bin.Core.OptionItem.InternalFeedbackPath1);
        case DP.InternalFeedbackPath2: return new OptionField(Quaneno.Bin.Core.OptionItem.InternalFeedbackPath2);
        case DP.InternalFeedbackPath: return new OptionField(Quaneno.Bin.Core.OptionItem.InternalFeedbackPath1);
        case DP.InternalFeedback: return new OptionField(Quaneno.Bin.Core.OptionItem.InternalFeedback);
        case DP.Io3Oppl: return new OptionField(Quaneno.Bin.Core.OptionItem.Io3Oppl);
        case DP.Io4Oppl: return new OptionField(Quaneno.Bin.Core.OptionItem.Io4Oppl);
        case DP.LVR: return new OptionField(Quaneno.Bin.Core.OptionItem.Lvr);
        case DP.LevelSequential1: return new OptionField(Quaneno.Bin.Core.OptionItem.LevelSequential1);
        case DP.LevelSequential2: return new OptionField(Quaneno.Bin.Core.OptionItem.LevelSequential2);
        case DP.LevelSequential: return new OptionField(Quaneno.Bin.Core.OptionItem.LevelSequential);
        case DP.LoopEnd1: return new OptionField(Quaneno.Bin.Core.OptionItem.LoopEnd1);
        case DP.LoopEnd2: return new OptionField(Quaneno.Bin.Core.OptionItem.LoopEnd2);
        case DP.LoopEnd: return new OptionField(Quaneno.Bin.Core.OptionItem.LoopEnd);
        case DP.LoopOnOff1: return new OptionField(Quaneno.Bin.Core.OptionItem.LoopOnOff1);
        case DP.LoopOnOff2: return new OptionField(Quaneno.Bin.Core.OptionItem.LoopOnOff2);
        case DP.LoopOnOff: return new OptionField(Quaneno.Bin.Core.OptionItem.LoopOnOff);
        case DP.Lvr0: return new OptionField(Quaneno.Bin.Core.OptionItem.Lvr0);
        case DP.Lvr1: return new OptionField(Quaneno.Bin.Core.OptionItem.Lvr1);
        case DP.LvrAlwaysOn: return new OptionField(Quaneno.Bin.Core.OptionItem.LvrAlwaysOn);
        case DP.MatrixCombination: return new OptionField(Quaneno.Bin.Core.OptionItem.MatrixCombination);
        case DP.ModeSwitchKey: return new OptionField(Quaneno.Bin.Core.OptionItem.ModeSwitchKey);
        case DP.ModeSwitch: return new OptionField(Quaneno.Bin.Core.OptionItem.ModeSwitch);
        case DP.MotorOutput1: return new OptionField(Quaneno.Bin.Core.OptionItem.MotorOutput1);
        case DP.MotorOutput2: return new OptionField(Quaneno.Bin.Core.OptionItem.MotorOutput2);
        case DP.MotorOutput: return new OptionField(Quaneno.Bin.Core.OptionItem.MotorOutput);
        case DP.MotorRecover1: return new OptionField(Quaneno.Bin.Core.OptionItem.MotorRecover1);
        case DP.MotorRecover2: return new OptionField(Quaneno.Bin.Core.OptionItem.MotorRecover2);
        case DP.MotorRecoverTime: return new OptionField(Quaneno.Bin.Core.OptionItem.MotorRecoverTime);
        case DP.MotorRecover: return new OptionField(Quaneno.Bin.Core.OptionItem.MotorRecover);
        case DP.MotorRecoveringSignal1: return new OptionField(Quaneno.Bin.Core.OptionItem.MotorRecoveringSignal1);
        case DP.MotorRecoveringSignal2: return new OptionField(Quaneno.Bin.Core.OptionItem.MotorRecoveringSignal2);
        case DP.MotorRecoveringSignal: return new OptionField(Quaneno.Bin.Core.OptionItem.MotorRecoveringSignal);
        case DP.MotorSensorInput1: return new OptionField(Quaneno.Bin.Core.OptionItem.MotorSensorInput1);
        case DP.MotorSensorInput2: return new OptionField(Quaneno.Bin.Core.OptionItem.MotorSensorInput2);
        case DP.MotorSensorInput: return new OptionField(Quaneno.Bin.Core.OptionItem.MotorSensorInput);
        case DP.NoiseTrigger: return new OptionField(Quaneno.Bin.Core.OptionItem.NoiseTrigger);
        case DP.Oky2nd1st: return new OptionField(Quaneno.Bin.Core.OptionItem.Oky2nd1st);
        case DP.PWM: return new OptionField(Quaneno.Bin.Core.OptionItem.Pwm);
        case DP.PopAtModeSwitch: return new OptionField(Quaneno.Bin.Core.OptionItem.PopAtModeSwitch);
        case DP.PowerOnLoop: return new OptionField(Quaneno.Bin.Core.OptionItem.PowerOnLoop);
        case DP.PowerOnPlay: return new OptionField(Quaneno.Bin.Core.OptionItem.PowerOnPlay);
        // The DP name carries a Strength suffix but the wrapped key is OptionItem.PowerOnReset.
        // Anyone searching by key must look for that name.
        case DP.PowerOnResetStrength: return new OptionField(Quaneno.Bin.Core.OptionItem.PowerOnReset);
        case DP.ToggleOnOff: return new OptionField(Quaneno.Bin.Core.OptionItem.ToggleOnOff);
        case DP.ToggleOnOff1: return new OptionField(Quaneno.Bin.Core.OptionItem.ToggleOnOff1);
        case DP.ToggleOnOff2: return new OptionField(Quaneno.Bin.Core.OptionItem.ToggleOnOff2);
        case DP.ToggleOnOffKey: return new OptionField(Quaneno.Bin.Core.OptionItem.ToggleOnOffKey);
        case DP.ToggleOnOffKey1: return new OptionField(Quaneno.Bin.Core.OptionItem.ToggleOnOffKey1);
        case DP.ToggleOnOffKey2: return new OptionField(Quaneno.Bin.Core.OptionItem.ToggleOnOffKey2);
        case DP.Tone1PatchSetting: return new OptionField(Quaneno.Bin.Core.OptionItem.Tone1PatchSetting);
        case DP.Tone1SpecialEnvLength: return new OptionField(Quaneno.Bin.Core.OptionItem.Tone1SpecialEnvLength);
        case DP.Tone2PatchSetting: return new OptionField(Quaneno.Bin.Core.OptionItem.Tone2PatchSetting);
        case DP.Tone2SpecialEnvLength: return new OptionField(Quaneno.Bin.Core.OptionItem.Tone2SpecialEnvLength);
        case DP.VoiceSelect1: return new OptionField(Quaneno.Bin.Core.OptionItem.VoiceSelect1);
        case DP.VoiceSelect2: return new OptionField(Quaneno.Bin.Core.OptionItem.VoiceSelect2);
        case DP.VoiceSelect: return new OptionField(Quaneno.Bin.Core.OptionItem.VoiceSelect1);
        // The Voltage display item reads the OptionItem.Vdd key, another case where the DP and
        // OptionItem names differ.
        case DP.Voltage: return new OptionField(Quaneno.Bin.Core.OptionItem.Vdd);
        #endregion

        #region DP.Pin

        // The pin region has its own null-space item, separate from the two project ones above,
        // but it produces the same NullOptionField type.
        case DP.Pin_NullSpace: return new NullOptionField();
        // Pin rows are built as AnyPinOption over one or more OptionItem keys. Only the keys vary
        // between these cases, so a new pin column usually needs only a new case with its key.
        case DP.Pin_ConnectedType: return new AnyPinOption(OptionItem.Connect);
        case DP.Pin_ConstantSink: return new AnyPinOption(OptionItem.Connect);
        case DP.Pin_Debounce: return new AnyPinOption(OptionItem.Debounce);
        case DP.Pin_InputType: return new AnyPinOption(OptionItem.InputType);
        case DP.Pin_IoMode: return new AnyPinOption(OptionItem.IoMode);
        case DP.Pin_OutputCurrent: return new AnyPinOption(OptionItem.OutputCurrent);
        // Pin_OutputType is the only pin case built without an OptionItem key. FixPinOutputType
        // takes no constructor arguments here.
        case DP.Pin_OutputType: return new FixPinOutputType();
        case DP.Pin_QioOutputType: return new AnyPinOption(OptionItem.QioOutputType);
        case DP.Pin_Reset: return new AnyPinOption(OptionItem.Reset);
        case DP.Pin_SinkCurrent: return new AnyPinOption(OptionItem.SinkCurrent);
        case DP.Pin_TriggerFunction: return new AnyPinOption(OptionItem.TriggerFunction);
        // The trigger-mode column combines three keys (mode, IO mode and signal) in one
        // AnyPinOption. The second-trigger case below passes the parallel Second* keys in the same
        // order.
        case DP.Pin_TriggerMode: return new AnyPinOption(OptionItem.TriggerMode, OptionItem.TriggerIoMode, OptionItem.TriggerSignal);
        case DP.Pin_TriggerMode_2nd: return new AnyPinOption(OptionItem.SecondTriggerMode, OptionItem.SecondTriggerIo, OptionItem.SecondTriggerSignal);
        case DP.Pin_Debounce_2nd: return new AnyPinOption(OptionItem.SecondDebounce);
        #endregion

        #region DP.Section
        // Section index columns take a letter, a DigiType and the number 3. The decimal and hex
        // variants differ only in DigiType, so the two DP items show the same index in two bases.
        case DP.MLD_SectionDecimal: return new IndexColumn("T", DigiType.Decimal, 3);
        case DP.MLD_SectionHex: return new IndexColumn("T", DigiType.Hex, 3);
        // Every TableColumn in this map is created with false as its second argument, and only the
        // OptionItem key changes between them.
        case DP.MLD_MidiFile: return new TableColumn(OptionItem.VoiceFile, false);
        case DP.MLD_MidiTempo: return new TableColumn(OptionItem.MidiTempo, false);
        case DP.MLD_PlayTempo: return new TableColumn(OptionItem.PlayTempo, false);
        // The Internal-suffixed items use dedicated column types, InternalMidiPlayTempo and
        // InternalRomSizeColumn, instead of the plain column built for their non-internal
        // counterparts.
        case DP.MLD_PlayTempoInternal: return new InternalMidiPlayTempo();
        case DP.MLD_RomSize: return new RomSizeColumn(OptionItem.RomSize);
        case DP.MLD_RomSizeInternal: return new InternalRomSizeColumn(OptionItem.RomSize);
        case DP.MLD_MidiTime: return new MidiPlayTimeColumn(OptionItem.MidiTime);
        case DP.MLD_SectionId: return new TableColumn(OptionItem.SectionId, false);
        case DP.MLD_JumpRom: return new HexTableColumn(OptionItem.JumpRom);
        // Voice index columns use the letter "V", where the section rows above use "T". The mute
        // index columns further down also use "V".
        case DP.VoiceIndexDecimal: return new IndexColumn("V", DigiType.Decimal, 3);
        case DP.VoiceIndexHex: return new IndexColumn("V", DigiType.Hex, 3);
        case DP.VoiceFile: return new TableColumn(OptionItem.VoiceFile, false);
        case DP.VoiceSr: return new SampleRateColumn(OptionItem.VoiceSr);
        case DP.VoicePlaySpeed: return new VoicePlaySpeedColumn();
        case DP.VoiceFactor: return new TableColumn(OptionItem.VoiceFactor, false);
        case DP.VoiceRomSize: return new RomSizeColumn(OptionItem.RomSize);
        case DP.VoiceRomSizeInternal: return new InternalRomSizeColumn(OptionItem.RomSize);
        // AllowFloat is set by an object initializer, so it is assigned after the constructor runs
        // and overrides whatever default the constructor leaves.
        case DP.VoiceTime: return new VoiceTimeColumn() { AllowFloat = false };
        case DP.VoiceMuteLength: return new VoiceMuteLengthColumn();
        // Voice mute time uses the Ny2-specific column type, while the mute-table MuteTime case
        // further down uses the generic MuteTimeColumn.
        case DP.VoiceMuteTime: return new Ny2VoiceMuteTimeColumn();
        case DP.VoiceJumpRom: return new HexTableColumn(OptionItem.JumpRom);
        case DP.VoiceTestJumpRom: return new HexTableColumn(OptionItem.TestJumpRom);
        case DP.VoiceSectionId: return new TableColumn(OptionItem.SectionId, false);
        case DP.MuteIndexDecimal: return new IndexColumn("V", DigiType.Decimal, 3);
        case DP.MuteIndexHex: return new IndexColumn("V", DigiType.Hex, 3);
        case DP.MutePlaySpeed: return new VoicePlaySpeedColumn();
        case DP.MuteLength: return new RomSizeColumn(OptionItem.MuteLength);
        case DP.MuteTime: return new MuteTimeColumn();
        case DP.Sent_SectionId: return new Ny2SectionId();
        // Sentence step indexes use the IndexColumn overload without a letter argument, unlike the
        // section, voice and mute indexes.
        case DP.Sent_StepIndexDecimal:  return new IndexColumn(DigiType.Decimal, 3);
        case DP.Sent_StepIndexHex: return new IndexColumn(DigiType.Hex, 3);
        case DP.Sent_Sentence: return new TableColumn(OptionItem.Sentence, false);
        case DP.Sent_Order: return new SentenceOrderColumn();
        // Both sentence-section columns pass the same three letters 'V', 'T', 'V'. Only the
        // DigiType differs between the hex and decimal items.
        case DP.Sent_SectionHex : return new SentenceTableColumn(DigiType.Hex, 'V', 'T', 'V');
        case DP.Sent_SectionDecimal : return new SentenceTableColumn(DigiType.Decimal, 'V', 'T', 'V');
        case DP.Sent_PlaySpeed: return new VoicePlaySpeedColumn();
        // The Ny2 internal play-speed column is keyed by OptionItem.PlaySpeed, while the plain
        // Sent_PlaySpeed case above builds a VoicePlaySpeedColumn with no key.
        case DP.Sent_PlaySpeedNy2Internal: return new InternalNy2PlaySpeedColumn(OptionItem.PlaySpeed);
        case DP.Sent_O1: return new TableColumn(OptionItem.SeqO1, false);
        case DP.Sent_O2: return new TableColumn(OptionItem.SeqO2, false);
        case DP.Sent_O3: return new TableColumn(OptionItem.SeqO3, false);
        case DP.Sent_O4: return new TableColumn(OptionItem.SeqO4, false);
        case DP.Sent_Oky1: return new TableColumn(OptionItem.SeqOky1, false);
        case DP.Sent_Oky2: return new TableColumn(OptionItem.SeqOky2, false);
        case DP.Sent_Invert: return new TableColumn(OptionItem.SentenceInvert, false);
        case DP.Sent_TotalTime: return new StepTimeColumn();
        case DP.Sent_TriggerPinFunc: return new TriggerPinField();
        case DP.Sent_TriggerPinFunc_2nd: return new TriggerPinField();
        // The integer picks the trigger: 0 for the first trigger range and 1 for the _2nd item on
        // the next line.
        case DP.Sent_TriggerPinRange: return new TriggerRangeField(0);
        case DP.Sent_TriggerPinRange_2nd: return new TriggerRangeField(1);
        // Each range field pairs a start key with an end key. The _2nd variants swap in the
        // matching Second* start and end keys, and the IO, pop and jump ranges all follow that
        // pattern.
        case DP.Sent_IoRange: return new IoSentenceRangeField(OptionItem.TriggerIoStart, OptionItem.TriggerIoEnd);
        case DP.Sent_IoRange_2nd: return new IoSentenceRangeField(OptionItem.SecondTriggerIoStart, OptionItem.SecondTriggerIoEnd);
        case DP.Sent_PopRange: return new IoSentenceRangeField(OptionItem.PopPinStart, OptionItem.PopPinEnd);
        case DP.Sent_PopRange_2nd: return new IoSentenceRangeField(OptionItem.SecondPopPinStart, OptionItem.SecondPopPinEnd);
        case DP.Sent_JumpRange: return new IoSentenceRangeField(OptionItem.JumpPinStart, OptionItem.JumpPinEnd);
        case DP.Sent_JumpRange_2nd: return new IoSentenceRangeField(OptionItem.SecondJumpPinStart, OptionItem.SecondJumpPinEnd);
        case DP.Sent_Tempo: return new TableColumn(OptionItem.MidiTempo, false);
        case DP.Sent_EnvLength: return new EnvelopeLengthColumn();
        #endregion

        #region DP.Misc
        // The section subtitle is the one Misc field that needs both config and a key, here
        // OptionItem.ProjectInformation.
        case DP.Misc_SectionSubTitle: return new Ny2SectionSubTitle(config, OptionItem.ProjectInformation);
        case DP.Misc_MaxSentenceLength: return new MaxSentenceLength();
        // The maximum step count is a plain OptionField, unlike the maximum sentence length, which
        // has its own parameterless type.
        case DP.Misc_MaxStepCount: return new OptionField(OptionItem.MaxStepCount);
        #endregion

        #region DP.Project
        // This second DP.Project region can sit anywhere in the switch because case labels are
        // matched by value, not by position. The compiler rejects a DP that appears in two labels,
        // so it cannot be mapped twice.
        case DP.PI_Title: return new Ny2DocTitleField(config);
        case DP.PI_SubTitle: return new DocSubTitleField(config);
        case DP.PI_Note: return new NoteTextField(config);
        #endregion

        #region DP.Qtm

        // The Vdd-to-Oky cells use MatrixOkyField with a PinType (InitSystem0 for Oky1,
        // InitSystem1 for Oky2) and the trigger IO start key. Every other matrix cell is a
        // MatrixField built from a stop key and a loop key.
        case DP.QTMx_Vdd_Oky1: return new MatrixOkyField(PinType.InitSystem0, OptionItem.TriggerIoStart);
        case DP.QTMx_Vdd_Oky2: return new MatrixOkyField(PinType.InitSystem1, OptionItem.TriggerIoStart);
        // Each MatrixField gets its keys in stop-then-loop order, so swapping the two arguments
        // would exchange which setting each cell shows.
        case DP.QTMx_Vdd_Io1: return new MatrixField(OptionItem.VddIo1Stop,OptionItem.VddIo1Loop);
        case DP.QTMx_Vdd_Io2: return new MatrixField(OptionItem.VddIo2Stop, OptionItem.VddIo2Loop);
        case DP.QTMx_Io3_Oky1: return new MatrixField(OptionItem.Io3Oky1Stop, OptionItem.Io3Oky1Loop);
        case DP.QTMx_Io3_Oky2: return new MatrixField(OptionItem.Io3Oky2Stop, OptionItem.Io3Oky2Loop);
        case DP.QTMx_Io3_Io1: return new MatrixField(OptionItem.Io3Io1Stop, OptionItem.Io3Io1Loop);
        case DP.QTMx_Io3_Io2: return new MatrixField(OptionItem.Io3Io2Stop, OptionItem.Io3Io2Loop);
        case DP.QTMx_Io4_Oky1: return new MatrixField(OptionItem.Io4Oky1Stop, OptionItem.Io4Oky1Loop);
        case DP.QTMx_Io4_Oky2: return new MatrixField(OptionItem.Io4Oky2Stop, OptionItem.Io4Oky2Loop);
        case DP.QTMx_Io4_Io1: return new MatrixField(OptionItem.Io4Io1Stop, OptionItem.Io4Io1Loop);
        case DP.QTMx_Io4_Io2: return new MatrixField(OptionItem.Io4Io2Stop, OptionItem.Io4Io2Loop);

        // The second-trigger matrix mirrors the first one cell for cell. Its Oky cells switch to
        // OptionItem.SecondTriggerIoStart, and its other cells switch to the Second2nd3rd key
        // pairs, again in stop-then-loop order.
        case DP.QTMx_2nd_Vdd_Oky1: return new MatrixOkyField(PinType.InitSystem0, OptionItem.SecondTriggerIoStart);
        case DP.QTMx_2nd_Vdd_Oky2: return new MatrixOkyField(PinType.InitSystem1, OptionItem.SecondTriggerIoStart);
        case DP.QTMx_2nd_Vdd_Io1: return new MatrixField(OptionItem.Second2nd3rdVddIo1, OptionItem.Second2nd3rdVddIo1Loop);
        case DP.QTMx_2nd_Vdd_Io2: return new MatrixField(OptionItem.Second2nd3rdVddIo2, OptionItem.Second2nd3rdVddIo2Loop);
        case DP.QTMx_2nd_Io3_Oky1: return new MatrixField(OptionItem.Second2nd3rdIo3Oky1, OptionItem.Second2nd3rdIo3Oky1Loop);
        case DP.QTMx_2nd_Io3_Oky2: return new MatrixField(OptionItem.Second2nd3rdIo3Oky2, OptionItem.Second2nd3rdIo3Oky2Loop);
        case DP.QTMx_2nd_Io3_Io1: return new MatrixField(OptionItem.Second2nd3rdIo3Io1, OptionItem.Second2nd3rdIo3Io1Loop);
        case DP.QTMx_2nd_Io3_Io2: return new MatrixField(OptionItem.Second2nd3rdIo3Io2, OptionItem.Second2nd3rdIo3Io2Loop);
        case DP.QTMx_2nd_Io4_Oky1: return new MatrixField(OptionItem.Second2nd3rdIo4Oky1, OptionItem.Second2nd3rdIo4Oky1Loop);
        case DP.QTMx_2nd_Io4_Oky2: return new MatrixField(OptionItem.Second2nd3rdIo4Oky2, OptionItem.Second2nd3rdIo4Oky2Loop);
        case DP.QTMx_2nd_Io4_Io1: return new MatrixField(OptionItem.Second2nd3rdIo4Io1, OptionItem.Second2nd3rdIo4Io1Loop);
        case DP.QTMx_2nd_Io4_Io2: return new MatrixField(OptionItem.Second2nd3rdIo4Io2, OptionItem.Second2nd3rdIo4Io2Loop);
        #endregion

        // Any DP value without a case, whether from another map's range or newly added to the
        // enum, ends here, so callers of CreateField must handle a null result.
        default: return null;
      }
    }
  }
}
