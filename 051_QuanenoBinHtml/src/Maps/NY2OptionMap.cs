/*
 * Maps each display item of the DP enumeration to the option field object used for it in one
 * document layout. The single override, CreateField, is a flat switch. Project-info, title and
 * subtitle entries receive the ConfigData. Plain option entries wrap one OptionItem, pin entries
 * wrap one or three per-pin items, and table entries build column objects for the midi, voice,
 * mute and sentence lists. Every matching case constructs a new object on each call, and display
 * items with no case give a null result.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Html.OptionFields.Misc;
using Quaneno.Bin.Html.OptionFields.Ny2;
using Quaneno.Bin.Html.OptionFields.Section;
using Quaneno.Bin.Html.ProjectOption;

namespace Quaneno.Bin.Html.Maps
{
    /// <summary>
    /// Adds no fields or state of its own; all it contributes is the item-to-field table in
    /// CreateField, which is protected and so is reached only from the AbstractOptionMap hierarchy.
    /// </summary>
    class NY2OptionMap : AbstractOptionMap
    {
        /// <summary>
        /// Returns a fresh field for displayItem, or null when the item has no case. Only the cases
        /// that pass config on use it: project info, the section subtitle, and the title, subtitle,
        /// note and IC warning fields. Every other case ignores it, so a null config reaches only
        /// those constructors.
        /// </summary>
        protected override IOptionField CreateField(DP displayItem, ConfigData config)
        {
            // Each case returns directly, so there is no fall-through and the order of cases does
            // not change the result. A duplicate case label will not compile, so each DP value can
            // appear at most once in this switch.
            switch (displayItem)
            {
                // misc 
                case DP.NullSpace: return new NullOptionField();
                // NullSpace and PI_NullSpace both produce a NullOptionField, which is built
                // without any OptionItem; Pin_NullSpace below does the same.
                case DP.PI_NullSpace: return new NullOptionField();
                // The project-info constructors receive the whole ConfigData rather than an
                // OptionItem; DP.PI_CodeChecksum maps to the Checksum class, not to a class named
                // after the display item.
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

                // From here each plain option entry wraps exactly one OptionItem in a generic
                // OptionField; a new simple option is added with one case of this same form.
                case DP.AlarmInput: return new OptionField(OptionItem.OP_ALRM_INPUT);
                case DP.AlarmIo1Loop: return new OptionField(OptionItem.OP_ALRM_REPEAT);
                case DP.AlarmSnooze: return new OptionField(OptionItem.OP_ALRM_SNOOZE);
                case DP.D64Off: return new OptionField(OptionItem.OP_PWRON_D64);
                case DP.Dopm8S4: return new OptionField(OptionItem.OP_QTM_8S8P2S_SEL_LIN);
                case DP.EdgeLoop1: return new OptionField(OptionItem.OP_LOOP_EDGE1);
                case DP.EdgeLoop2: return new OptionField(OptionItem.OP_LOOP_EDGE2);
                case DP.EdgeLoop: return new OptionField(OptionItem.OP_LOOP_EDGE);
                case DP.EnLvr: return new OptionField(OptionItem.OP_PT_LVROUT);
                case DP.InternalFeedback1: return new OptionField(OptionItem.OP_POPBACK1);
                case DP.InternalFeedback2: return new OptionField(OptionItem.OP_POPBACK2);
                case DP.InternalFeedbackPath1: return new OptionField(OptionItem.OP_ALLPOPBACK1);
                case DP.InternalFeedbackPath2: return new OptionField(OptionItem.OP_ALLPOPBACK2);
                // InternalFeedbackPath and InternalFeedbackPath1 both wrap OP_ALLPOPBACK1, so
                // these two display items are backed by the same option item.
                case DP.InternalFeedbackPath: return new OptionField(OptionItem.OP_ALLPOPBACK1);
                case DP.InternalFeedback: return new OptionField(OptionItem.OP_POPBACK);
                case DP.Io3Oppl: return new OptionField(OptionItem.OP_PT_IO3OPPL);
                case DP.Io4Oppl: return new OptionField(OptionItem.OP_PT_IO4OPPL);
                // LVR and EnLvr both wrap OP_PT_LVROUT, so either display item shows the same
                // option.
                case DP.LVR: return new OptionField(OptionItem.OP_PT_LVROUT);
                case DP.LevelSequential1: return new OptionField(OptionItem.OP_PT_SEQUENCE_LEVEL1);
                case DP.LevelSequential2: return new OptionField(OptionItem.OP_PT_SEQUENCE_LEVEL2);
                case DP.LevelSequential: return new OptionField(OptionItem.OP_PT_SEQUENCE_LEVEL);
                case DP.LoopEnd1: return new OptionField(OptionItem.OP_LOOP_END1);
                case DP.LoopEnd2: return new OptionField(OptionItem.OP_LOOP_END2);
                case DP.LoopEnd: return new OptionField(OptionItem.OP_LOOP_END);
                case DP.LoopOnOff1: return new OptionField(OptionItem.OP_LOOP1);
                case DP.LoopOnOff2: return new OptionField(OptionItem.OP_LOOP2);
                case DP.LoopOnOff: return new OptionField(OptionItem.OP_LOOP);
                // Lvr0 and LvrAlwaysOn wrap OP_AUTOPA_NOX_* items, while Lvr1 to Lvr4 wrap the
                // OP_PT_LV1_LEVEL to OP_PT_LV4_LEVEL items in number order.
                case DP.Lvr0: return new OptionField(OptionItem.OP_AUTOPA_NOX_COLLECT);
                case DP.Lvr1: return new OptionField(OptionItem.OP_PT_LV1_LEVEL);
                case DP.Lvr2: return new OptionField(OptionItem.OP_PT_LV2_LEVEL);
                case DP.Lvr3: return new OptionField(OptionItem.OP_PT_LV3_LEVEL);
                case DP.Lvr4: return new OptionField(OptionItem.OP_PT_LV4_LEVEL);
                case DP.LvrAlwaysOn: return new OptionField(OptionItem.OP_AUTOPA_NOX_PULLHIGH);
                case DP.MatrixCombination: return new OptionField(OptionItem.OP_PT_MATRIX_PIN_ARRANGEMENT);
                case DP.ModeSwitchKey: return new OptionField(OptionItem.OP_MODE_SWITCH_PIN_FUNC);
                case DP.ModeSwitch: return new OptionField(OptionItem.OP_MODE_SWITCH);
                case DP.MotorOutput1: return new OptionField(OptionItem.OP_MOTORPOWER1);
                case DP.MotorOutput2: return new OptionField(OptionItem.OP_MOTORPOWER2);
                case DP.MotorOutput: return new OptionField(OptionItem.OP_MOTORPOWER);
                case DP.MotorRecover1: return new OptionField(OptionItem.OP_MOTORBACK1);
                case DP.MotorRecover2: return new OptionField(OptionItem.OP_MOTORBACK2);
                case DP.MotorRecoverTime: return new OptionField(OptionItem.OP_MOTORBACK_TIME);
                case DP.MotorRecover: return new OptionField(OptionItem.OP_MOTORBACK);
                case DP.MotorRecoveringSignal1: return new OptionField(OptionItem.OP_MOTORBACK_VDD1);
                case DP.MotorRecoveringSignal2: return new OptionField(OptionItem.OP_MOTORBACK_VDD2);
                case DP.MotorRecoveringSignal: return new OptionField(OptionItem.OP_MOTORBACK_VDD);
                case DP.MotorSensorInput1: return new OptionField(OptionItem.OP_MOTORIN1);
                case DP.MotorSensorInput2: return new OptionField(OptionItem.OP_MOTORIN2);
                case DP.MotorSensorInput: return new OptionField(OptionItem.OP_MOTORIN);
                case DP.NoiseTrigger: return new OptionField(OptionItem.OP_TRIGGER_NOISE_REMOVER);
                case DP.Oky2nd1st: return new OptionField(OptionItem.OP_2NDOKI1ST);
                case DP.PWM: return new OptionField(OptionItem.OP_PT_PWM_OUTPUT);
                case DP.PopAtModeSwitch: return new OptionField(OptionItem.OP_MODE_SWITCH_2);
                case DP.PowerOnLoop: return new OptionField(OptionItem.OP_PWRON_LOOP);
                case DP.PowerOnPlay: return new OptionField(OptionItem.OP_PWRON_PLAY);
                case DP.PowerOnResetStrength: return new OptionField(OptionItem.OP_PWRON_RESETSTRESS);
                case DP.ToggleOnOff: return new OptionField(OptionItem.OP_TOGGLE_MEMEORY);
                case DP.ToggleOnOff1: return new OptionField(OptionItem.OP_TOGGLE_MEMEORY1);
                case DP.ToggleOnOff2: return new OptionField(OptionItem.OP_TOGGLE_MEMEORY2);
                case DP.ToggleOnOffKey: return new OptionField(OptionItem.OP_TOGGLE_MEMEORY_PIN_FUNC);
                case DP.ToggleOnOffKey1: return new OptionField(OptionItem.OP_TOGGLE_MEMEORY_PIN_FUNC1);
                case DP.ToggleOnOffKey2: return new OptionField(OptionItem.OP_TOGGLE_MEMEORY_PIN_FUNC2);
                case DP.Tone1PatchSetting: return new OptionField(OptionItem.OP_TONEPATCH_SETTING1);
                // The Ny2DA tone patch entries use Ny2DATonePatchField on the same
                // OP_TONEPATCH_SETTING1 and OP_TONEPATCH_SETTING2 items as the plain entries
                // beside them. The same option can therefore be shown by two field types, chosen
                // by which display item a layout names.
                case DP.Tone1PatchSettingNy2DA: return new Ny2DATonePatchField(OptionItem.OP_TONEPATCH_SETTING1);
                case DP.Tone1SpecialEnvLength: return new OptionField(OptionItem.OP_TONEPATCH_SPECENVLENGTH1);
                case DP.Tone2PatchSetting: return new OptionField(OptionItem.OP_TONEPATCH_SETTING2);
                case DP.Tone2PatchSettingNy2DA: return new Ny2DATonePatchField(OptionItem.OP_TONEPATCH_SETTING2);
                case DP.Tone2SpecialEnvLength: return new OptionField(OptionItem.OP_TONEPATCH_SPECENVLENGTH2);
                case DP.VoiceSelect1: return new OptionField(OptionItem.OP_VSEL1);
                case DP.VoiceSelect2: return new OptionField(OptionItem.OP_VSEL2);
                // VoiceSelect and VoiceSelect1 both wrap OP_VSEL1, so they share one option item.
                case DP.VoiceSelect: return new OptionField(OptionItem.OP_VSEL1);
                case DP.Voltage: return new OptionField(OptionItem.OP_VOLTAGE);
                // quaneno2 new
                case DP.ChannelCount: return new OptionField(OptionItem.OP_PT_CHNCOUNT);
                // The NY2-prefixed entries and ChannelCount above them follow the plain
                // OptionField pattern, each with a single OP_PT_* item.
                case DP.NY2_PwmFuse: return new OptionField(OptionItem.OP_PT_PWM_FUSE);
                case DP.NY2_PiezoBuzzer: return new OptionField(OptionItem.OP_PT_PIEZO_BUZZER);
                case DP.NY2_Envelope: return new OptionField(OptionItem.OP_PT_SPECIAL_ENVELOPE);

                // io & pins
                case DP.Pin_NullSpace: return new NullOptionField();
                // Pin entries use AnyPinOption with the per-pin OptionItem or items it is given;
                // the field is built the same way whatever pin it is later applied to.
                case DP.Pin_ConnectType: return new AnyPinOption(OptionItem.OP_PIN_CONNECT_TYPE);
                case DP.Pin_Debounce: return new AnyPinOption(OptionItem.OP_PIN_DEBOUNCE);
                case DP.Pin_InputType: return new AnyPinOption(OptionItem.OP_PIN_INPUT_TYPE);
                case DP.Pin_IoMode: return new AnyPinOption(OptionItem.OP_PIN_IO_MODE);
                case DP.Pin_OutputCurrent: return new AnyPinOption(OptionItem.OP_PIN_OUTPUT_CURRENT);
                // Pin_OutputType is the only pin entry built without an OptionItem argument,
                // through FixPinOutputType.
                case DP.Pin_OutputType: return new FixPinOutputType();
                case DP.Pin_QioOutputType: return new AnyPinOption(OptionItem.OP_PIN_QIO_OUTPUT_TYPE);
                case DP.Pin_Reset: return new AnyPinOption(OptionItem.OP_PIN_RESET);
                case DP.Pin_SinkCurrent: return new AnyPinOption(OptionItem.OP_PIN_SINK_CURRENT);
                case DP.Pin_TriggerFunction: return new AnyPinOption(OptionItem.OP_PIN_TRIGGER_FUNC);
                // The trigger-mode entries are the only pin entries given three OptionItems. The
                // _2nd row passes the OP_PIN_TRIGGER_MODE2_* set in the same 1, 2, 3 order, so the
                // argument positions match between the two rows.
                case DP.Pin_TriggerMode: return new AnyPinOption(OptionItem.OP_PIN_TRIGGER_MODE1, OptionItem.OP_PIN_TRIGGER_MODE2, OptionItem.OP_PIN_TRIGGER_MODE3);
                case DP.Pin_TriggerMode_2nd: return new AnyPinOption(OptionItem.OP_PIN_TRIGGER_MODE2_1, OptionItem.OP_PIN_TRIGGER_MODE2_2, OptionItem.OP_PIN_TRIGGER_MODE2_3);
                // Pin_Debounce_2nd is the second-set counterpart of Pin_Debounce, reading
                // OP_PIN_DEBOUNCE2 instead of OP_PIN_DEBOUNCE.
                case DP.Pin_Debounce_2nd: return new AnyPinOption(OptionItem.OP_PIN_DEBOUNCE2);

                // midi list
                case DP.MLD_SectionDecimal: return new IndexColumn("T", DigiType.Decimal, 3);
                // Index columns take a prefix string ("T" in the midi list, "V" in the voice and
                // mute lists), a DigiType and the number 3. Each Decimal entry differs from its
                // Hex partner only in the DigiType passed.
                case DP.MLD_SectionHex: return new IndexColumn("T", DigiType.Hex, 3);
                case DP.MLD_MidiFile: return new TableColumn(OptionItem.OP_TILD_MIDIFILE);
                case DP.MLD_MidiTempo: return new TableColumn(OptionItem.OP_TILD_MIDITEMPO);
                case DP.MLD_PlayTempo: return new TableColumn(OptionItem.OP_TILD_PLAYTEMPO);
                case DP.MLD_PlayTempoInternal: return new InternalMidiPlayTempo();
                // ROM size has two forms on the same OP_TILD_ROMSIZE item: NumberHexColumn and
                // InternalRomSizeColumn. The voice list repeats this pair.
                case DP.MLD_RomSize: return new NumberHexColumn(OptionItem.OP_TILD_ROMSIZE);
                case DP.MLD_RomSizeInternal: return new InternalRomSizeColumn(OptionItem.OP_TILD_ROMSIZE);
                case DP.MLD_MidiTime: return new MidiPlayTimeColumn(OptionItem.OP_TILD_MIDITIME);
                case DP.MLD_SectionId: return new TableColumn(OptionItem.OP_TILD_ID);
                // The jump-ROM column uses HexTableColumn, while the section id column uses a
                // plain TableColumn.
                case DP.MLD_JumpRom: return new HexTableColumn(OptionItem.OP_TILD_JUMPROM);

                // voice list
                case DP.VoiceIndexDecimal: return new IndexColumn("V", DigiType.Decimal, 3);
                case DP.VoiceIndexHex: return new IndexColumn("V", DigiType.Hex, 3);
                // VoiceFile reads OP_TILD_MIDIFILE, the same item as the midi list's MLD_MidiFile
                // column.
                case DP.VoiceFile: return new TableColumn(OptionItem.OP_TILD_MIDIFILE);
                // SampleRateColumn and VoicePlaySpeedColumn both take 1 as a constructor argument.
                // VoicePlaySpeedColumn(1) is also used for the mute and sentence play-speed
                // columns.
                case DP.VoiceSr: return new SampleRateColumn(OptionItem.OP_TILD_SR, 1);
                case DP.VoicePlaySpeed: return new VoicePlaySpeedColumn(1);
                case DP.VoiceFactor: return new TableColumn(OptionItem.OP_TILD_VOICEFACTOR);
                case DP.VoiceRomSize: return new NumberHexColumn(OptionItem.OP_TILD_ROMSIZE);
                case DP.VoiceRomSizeInternal: return new InternalRomSizeColumn(OptionItem.OP_TILD_ROMSIZE);
                // VoiceTime is the only case that sets a property after construction: the object
                // initializer sets AllowFloat to false on every new instance.
                case DP.VoiceTime: return new VoiceTimeColumn() { AllowFloat = false };
                // The voice list's mute length and mute time use NY2-specific column classes with
                // no arguments. The mute list below uses NumberHexColumn on OP_TILD_MUTELENGTH and
                // MuteTimeColumn instead.
                case DP.VoiceMuteLength: return new NY2VoiceMuteLengthColumn();
                case DP.VoiceMuteTime: return new Ny2VoiceMuteTimeColumn();
                case DP.VoiceJumpRom: return new HexTableColumn(OptionItem.OP_TILD_JUMPROM);
                case DP.VoiceTestJumpRom: return new HexTableColumn(OptionItem.OP_TILD_TEST_JUMPROM);
                case DP.VoiceSectionId: return new TableColumn(OptionItem.OP_TILD_ID);

                // mutes
                case DP.MuteIndexDecimal: return new IndexColumn("V", DigiType.Decimal, 3);
                case DP.MuteIndexHex: return new IndexColumn("V", DigiType.Hex, 3);
                case DP.MutePlaySpeed: return new VoicePlaySpeedColumn(1);
                case DP.MuteLength: return new NumberHexColumn(OptionItem.OP_TILD_MUTELENGTH);
                case DP.MuteTime: return new MuteTimeColumn();

                //sentence Data
                case DP.Sent_SectionId: return new Ny2SectionId();
                // Sentence step indexes use the IndexColumn overload without a prefix string,
                // unlike the midi, voice and mute index columns.
                case DP.Sent_StepIndexDecimal: return new IndexColumn(DigiType.Decimal, 3);
                case DP.Sent_StepIndexHex: return new IndexColumn(DigiType.Hex, 3);
                case DP.Sent_Sentence: return new TableColumn(OptionItem.OP_SENTENCE_DATA);
                case DP.Sent_Order: return new SentenceOrderColumn();
                // SentenceTableColumn gets a DigiType and a char array of 'V', 'T', 'V'; a new
                // array is allocated on each call, so no instance shares it.
                case DP.Sent_SectionHex: return new SentenceTableColumn(DigiType.Hex, new char[] { 'V', 'T', 'V' });
                case DP.Sent_SectionDecimal: return new SentenceTableColumn(DigiType.Decimal, new char[] { 'V', 'T', 'V' });
                case DP.Sent_PlaySpeed: return new VoicePlaySpeedColumn(1);
                // The NY2 internal play-speed column is built from OP_SENTENCE_HASPLAYSPEED rather
                // than from a speed value item.
                case DP.Sent_PlaySpeedNy2Internal: return new InternalNy2PlaySpeedColumn(OptionItem.OP_SENTENCE_HASPLAYSPEED);
                // The four output columns and the two OKY columns each map one-to-one onto their
                // own OP_SENTENCE_* item.
                case DP.Sent_O1: return new TableColumn(OptionItem.OP_SENTENCE_OUT1);
                case DP.Sent_O2: return new TableColumn(OptionItem.OP_SENTENCE_OUT2);
                case DP.Sent_O3: return new TableColumn(OptionItem.OP_SENTENCE_OUT3);
                case DP.Sent_O4: return new TableColumn(OptionItem.OP_SENTENCE_OUT4);
                case DP.Sent_Oky1: return new TableColumn(OptionItem.OP_SENTENCE_OKI1);
                case DP.Sent_Oky2: return new TableColumn(OptionItem.OP_SENTENCE_OKI2);
                case DP.Sent_Invert: return new TableColumn(OptionItem.OP_SENTENCE_INVERT);
                case DP.Sent_TotalTime: return new StepTimeColumn();
                // TriggerPinFunc and its _2nd counterpart build TriggerPinField the same way with
                // no argument, so nothing passed here tells them apart. The trigger range fields
                // below are told apart by index 0 or 1.
                case DP.Sent_TriggerPinFunc: return new TriggerPinField();
                case DP.Sent_TriggerPinFunc_2nd: return new TriggerPinField();
                case DP.Sent_TriggerPinRange: return new TriggerRangeField(0);
                case DP.Sent_TriggerPinRange_2nd: return new TriggerRangeField(1);
                // Each IoSentenceRangeField takes a from item and a to item. The first row of each
                // pair uses the plain items, and the _2nd row uses the matching _2 items.
                case DP.Sent_IoRange: return new IoSentenceRangeField(OptionItem.OP_SENTENCE_IO_FROM, OptionItem.OP_SENTENCE_IO_TO);
                case DP.Sent_IoRange_2nd: return new IoSentenceRangeField(OptionItem.OP_SENTENCE_IO_2_FROM, OptionItem.OP_SENTENCE_IO_2_TO);
                case DP.Sent_PopRange: return new IoSentenceRangeField(OptionItem.OP_SENTENCE_POP_FROM, OptionItem.OP_SENTENCE_POP_TO);
                case DP.Sent_PopRange_2nd: return new IoSentenceRangeField(OptionItem.OP_SENTENCE_POP_2_FROM, OptionItem.OP_SENTENCE_POP_2_TO);
                case DP.Sent_JumpRange: return new IoSentenceRangeField(OptionItem.OP_SENTENCE_JUMP_FROM, OptionItem.OP_SENTENCE_JUMP_TO);
                case DP.Sent_JumpRange_2nd: return new IoSentenceRangeField(OptionItem.OP_SENTENCE_JUMP_2_FROM, OptionItem.OP_SENTENCE_JUMP_2_TO);
                // Sent_Tempo reads OP_TILD_MIDITEMPO, the same item as the midi list's
                // MLD_MidiTempo column.
                case DP.Sent_Tempo: return new TableColumn(OptionItem.OP_TILD_MIDITEMPO);
                case DP.Sent_EnvLength: return new EnvelopeLengthColumn();

                // misc
                case DP.Misc_SectionSubTitle: return new Ny2SectionSubTitle(config);
                // The OKY1 and OKY2 maximum sentence lengths both construct MaxSentenceLength with
                // no argument, so this code passes nothing that tells them apart.
                case DP.Misc_OKY1_MaxSentenceLength: return new MaxSentenceLength();
                case DP.Misc_OKY2_MaxSentenceLength: return new MaxSentenceLength();
                case DP.Misc_MaxStepCount: return new OptionField(OptionItem.OP_MAX_STEP_COUNT);

                // info
                case DP.PI_Title: return new Ny2DocTitleField(config);
                // Only the title uses an NY2-specific class; the subtitle, note and IC warning
                // fields use their general classes, and all four receive the ConfigData.
                case DP.PI_SubTitle: return new DocSubTitleField(config);
                case DP.PI_Note: return new NoteTextField(config);
                case DP.PI_IC_Warning: return new IcWarningField(config);

                //QuickTableMx 1st
                case DP.QTMx_Vdd_Oky1: return new MatrixOkyField(PinType.Pin_4, OptionItem.OP_SENTENCE_IO_FROM);
                // MatrixOkyField is used for the two VDD-to-OKY cells, given PinType.Pin_4 for
                // Oky1 or Pin_9 for Oky2 together with the first-set OP_SENTENCE_IO_FROM item.
                case DP.QTMx_Vdd_Oky2: return new MatrixOkyField(PinType.Pin_9, OptionItem.OP_SENTENCE_IO_FROM);
                // Every other matrix cell uses MatrixField with a value item and the matching
                // _COUNT item, named by row and column, for example VDD with IO1.
                case DP.QTMx_Vdd_Io1: return new MatrixField(OptionItem.OP_1ST_VDD_IO1_QUICK_MX, OptionItem.OP_1ST_VDD_IO1_QUICK_MX_COUNT);
                case DP.QTMx_Vdd_Io2: return new MatrixField(OptionItem.OP_1ST_VDD_IO2_QUICK_MX, OptionItem.OP_1ST_VDD_IO2_QUICK_MX_COUNT);
                case DP.QTMx_Io3_Oky1: return new MatrixField(OptionItem.OP_1ST_IO3_OKY1_QUICK_MX, OptionItem.OP_1ST_IO3_OKY1_QUICK_MX_COUNT);
                case DP.QTMx_Io3_Oky2: return new MatrixField(OptionItem.OP_1ST_IO3_OKY2_QUICK_MX, OptionItem.OP_1ST_IO3_OKY2_QUICK_MX_COUNT);
                case DP.QTMx_Io3_Io1: return new MatrixField(OptionItem.OP_1ST_IO3_IO1_QUICK_MX, OptionItem.OP_1ST_IO3_IO1_QUICK_MX_COUNT);
                case DP.QTMx_Io3_Io2: return new MatrixField(OptionItem.OP_1ST_IO3_IO2_QUICK_MX, OptionItem.OP_1ST_IO3_IO2_QUICK_MX_COUNT);
                case DP.QTMx_Io4_Oky1: return new MatrixField(OptionItem.OP_1ST_IO4_OKY1_QUICK_MX, OptionItem.OP_1ST_IO4_OKY1_QUICK_MX_COUNT);
                case DP.QTMx_Io4_Oky2: return new MatrixField(OptionItem.OP_1ST_IO4_OKY2_QUICK_MX, OptionItem.OP_1ST_IO4_OKY2_QUICK_MX_COUNT);
                case DP.QTMx_Io4_Io1: return new MatrixField(OptionItem.OP_1ST_IO4_IO1_QUICK_MX, OptionItem.OP_1ST_IO4_IO1_QUICK_MX_COUNT);
                case DP.QTMx_Io4_Io2: return new MatrixField(OptionItem.OP_1ST_IO4_IO2_QUICK_MX, OptionItem.OP_1ST_IO4_IO2_QUICK_MX_COUNT);

                //QuickTableMx 2nd
                case DP.QTMx_2nd_Vdd_Oky1: return new MatrixOkyField(PinType.Pin_4, OptionItem.OP_SENTENCE_IO_2_FROM);
                // The second quick matrix mirrors the first. It keeps Pin_4 and Pin_9, uses
                // OP_SENTENCE_IO_2_FROM for the OKY cells, and uses OP_2ND_* item pairs in place
                // of OP_1ST_* for the rest.
                case DP.QTMx_2nd_Vdd_Oky2: return new MatrixOkyField(PinType.Pin_9, OptionItem.OP_SENTENCE_IO_2_FROM);
                case DP.QTMx_2nd_Vdd_Io1: return new MatrixField(OptionItem.OP_2ND_VDD_IO1_QUICK_MX, OptionItem.OP_2ND_VDD_IO1_QUICK_MX_COUNT);
                case DP.QTMx_2nd_Vdd_Io2: return new MatrixField(OptionItem.OP_2ND_VDD_IO2_QUICK_MX, OptionItem.OP_2ND_VDD_IO2_QUICK_MX_COUNT);
                case DP.QTMx_2nd_Io3_Oky1: return new MatrixField(OptionItem.OP_2ND_IO3_OKY1_QUICK_MX, OptionItem.OP_2ND_IO3_OKY1_QUICK_MX_COUNT);
                case DP.QTMx_2nd_Io3_Oky2: return new MatrixField(OptionItem.OP_2ND_IO3_OKY2_QUICK_MX, OptionItem.OP_2ND_IO3_OKY2_QUICK_MX_COUNT);
                case DP.QTMx_2nd_Io3_Io1: return new MatrixField(OptionItem.OP_2ND_IO3_IO1_QUICK_MX, OptionItem.OP_2ND_IO3_IO1_QUICK_MX_COUNT);
                case DP.QTMx_2nd_Io3_Io2: return new MatrixField(OptionItem.OP_2ND_IO3_IO2_QUICK_MX, OptionItem.OP_2ND_IO3_IO2_QUICK_MX_COUNT);
                case DP.QTMx_2nd_Io4_Oky1: return new MatrixField(OptionItem.OP_2ND_IO4_OKY1_QUICK_MX, OptionItem.OP_2ND_IO4_OKY1_QUICK_MX_COUNT);
                case DP.QTMx_2nd_Io4_Oky2: return new MatrixField(OptionItem.OP_2ND_IO4_OKY2_QUICK_MX, OptionItem.OP_2ND_IO4_OKY2_QUICK_MX_COUNT);
                case DP.QTMx_2nd_Io4_Io1: return new MatrixField(OptionItem.OP_2ND_IO4_IO1_QUICK_MX, OptionItem.OP_2ND_IO4_IO1_QUICK_MX_COUNT);
                case DP.QTMx_2nd_Io4_Io2: return new MatrixField(OptionItem.OP_2ND_IO4_IO2_QUICK_MX, OptionItem.OP_2ND_IO4_IO2_QUICK_MX_COUNT);
            }
            // Reached for any DP value that has no case above; the method returns null rather than
            // throwing.
            return null;
        }
    }
}
