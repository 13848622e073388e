/*
 * Maps each DP display item to a newly constructed option field for the HTML output, as the
 * override of AbstractOptionMap.CreateField. Cases follow the DP prefixes: most PI_ items build
 * fields from the ConfigData, plain option names wrap one OptionItem key in an OptionField, Pin_
 * items build per-pin fields, and Signal_ and Sent_ items build table columns. The config argument
 * reaches only the constructors that take it, and the other cases ignore it. Every case creates a
 * new instance, so no field object is shared between calls. A DP value without a case gets null.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Html.OptionFields.Misc;
using Quaneno.Bin.Html.OptionFields.Ny1;
using Quaneno.Bin.Html.OptionFields.Ny2;
using Quaneno.Bin.Html.OptionFields.Section;
using Quaneno.Bin.Html.ProjectOption;

namespace Quaneno.Bin.Html.Maps {
  /// <summary>
  /// Html option map.
  /// </summary>
  class NY1OptionMap: AbstractOptionMap {

    #region Override methods
    /// <summary>
    /// Create option field by DP.
    /// </summary>
    protected override IOptionField CreateField(DP displayItem, ConfigData config) {
      // Each case returns at once, so there is no fall-through between cases and the order of
      // cases has no effect on the result.
      switch (displayItem) {
        // PI_NullSpace, NullSpace and Pin_NullSpace all map to a NullOptionField, one for each
        // item group.
        case DP.PI_NullSpace:
          return new NullOptionField();
        // The PI_ fields from here to TrimOsc receive the whole ConfigData and choose their own
        // values from it, unlike the OptionField cases below.
        case DP.PI_CodeNo:
          return new CodeNo(config);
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
        // From here to Voltage, each DP wraps exactly one OptionItem key in a plain OptionField.
        // The DP name and the key name do not always match.
        case DP.ConstantCurrent:
          return new OptionField(OptionItem.CONSTANT_CURRENT);
        case DP.CurrentTrim:
          return new OptionField(OptionItem.CURRENT_TRIM);
        case DP.CurrentTrimModule:
          return new OptionField(OptionItem.CURRENT_TRIM_MODULE);
        case DP.CurrentTrimOption:
          return new OptionField(OptionItem.CURRENT_TRIM_OPTION);
        case DP.EdgeLoop:
          return new OptionField(OptionItem.EdgeLoop);
        // The unnumbered, 1 and 2 variants of EdgeLoop, LevelSequential, LoopEnd, LoopOnOff and
        // ToggleOnOff each map to their own key, so the variants stay independent fields.
        case DP.EdgeLoop1:
          return new OptionField(OptionItem.EdgeLoop1);
        case DP.EdgeLoop2:
          return new OptionField(OptionItem.EdgeLoop2);
        case DP.LevelSequential:
          return new OptionField(OptionItem.LevelSequential);
        case DP.LevelSequential1:
          return new OptionField(OptionItem.LevelSequential1);
        case DP.LevelSequential2:
          return new OptionField(OptionItem.LevelSequential2);
        case DP.LevelStop:
          return new OptionField(OptionItem.LevelStop);
        case DP.LoopEnd:
          return new OptionField(OptionItem.LoopEnd);
        case DP.LoopEnd1:
          return new OptionField(OptionItem.LoopEnd1);
        case DP.LoopEnd2:
          return new OptionField(OptionItem.LoopEnd2);
        case DP.LoopOnOff:
          return new OptionField(OptionItem.LoopOnOff);
        case DP.LoopOnOff1:
          return new OptionField(OptionItem.LoopOnOff1);
        case DP.LoopOnOff2:
          return new OptionField(OptionItem.LoopOnOff2);
        // The names are offset here: DP.LVR reads LvrLevel, while DP.LvrLevel reads LvrLevelValue.
        // Renaming either side to match would change which value each item shows.
        case DP.LVR:
          return new OptionField(OptionItem.LvrLevel);
        case DP.LvrLevel:
          return new OptionField(OptionItem.LvrLevelValue);
        case DP.MO_PullLowResistor:
          return new OptionField(OptionItem.MoPullLowMos);
        case DP.ModeSwitch:
          return new OptionField(OptionItem.ModeSwitch);
        case DP.ModeSwitchKey:
          return new OptionField(OptionItem.ModeSwitchKey);
        case DP.NoiseTrigger:
          return new OptionField(OptionItem.NoiseTrigger);
        // DP.NoiseTriggerIo1 reads the key NoiseTriggerIo, without the trailing digit.
        case DP.NoiseTriggerIo1:
          return new OptionField(OptionItem.NoiseTriggerIo);
        case DP.NullSpace:
          return new NullOptionField();
        case DP.NY1C_UVLO:
          return new OptionField(OptionItem.NyVdd33Uvlo);
        case DP.OutputVoltage:
          return new OptionField(OptionItem.Output);
        case DP.PauseResume:
          return new OptionField(OptionItem.PauseResume);
        case DP.PolLoopOnOff:
          return new OptionField(OptionItem.PolLoopOnOff);
        case DP.PolSequential:
          return new OptionField(OptionItem.PolSequential);
        case DP.PopAtModeSwitch:
          return new OptionField(OptionItem.PopAtModeSwitch);
        case DP.PopTogglePause:
          return new OptionField(OptionItem.PopTogglePause);
        case DP.PowerOnInterrupt:
          return new OptionField(OptionItem.PowerOnInterrupt);
        case DP.PowerOnLoop:
          return new OptionField(OptionItem.PowerOnLoop);
        case DP.PowerOnPlay:
          return new OptionField(OptionItem.PowerOnPlay);
        case DP.PowerOnSentence:
          return new OptionField(OptionItem.PowerOnSentence);
        case DP.ResetStrength:
          return new OptionField(OptionItem.ResetStrength);
        // TimeBase is backed by the Clock key, and OutputVoltage above by Output, so a search by
        // DP name alone will not find these keys.
        case DP.TimeBase:
          return new OptionField(OptionItem.Clock);
        case DP.ToggleOnOff:
          return new OptionField(OptionItem.ToggleOnOff);
        case DP.ToggleOnOff1:
          return new OptionField(OptionItem.ToggleOnOff1);
        case DP.ToggleOnOff2:
          return new OptionField(OptionItem.ToggleOnOff2);
        case DP.ToggleOnOffKey:
          return new OptionField(OptionItem.ToggleOnOffKey);
        case DP.ToggleOnOffKey1:
          return new OptionField(OptionItem.ToggleOnOffKey1);
        case DP.ToggleOnOffKey2:
          return new OptionField(OptionItem.ToggleOnOffKey2);
        case DP.Voltage:
          return new OptionField(OptionItem.VoltageValue);
        case DP.Pin_NullSpace:
          return new NullOptionField();
        // The Pin_ cases build AnyPinOption fields, apart from OutputType, which uses the
        // parameterless FixPinOutputType.
        case DP.Pin_ConnectType:
          return new AnyPinOption(OptionItem.CONNECT_TYPE);
        case DP.Pin_Debounce:
          return new AnyPinOption(OptionItem.DEBOUNCE);
        case DP.Pin_InputType:
          return new AnyPinOption(OptionItem.INPUT_TYPE);
        case DP.Pin_IoMode:
          return new AnyPinOption(OptionItem.IO_MODE);
        // Pin_OutputCurrent reads CONSTANT_CURRENT, the same key as DP.ConstantCurrent. Here the
        // key goes through AnyPinOption instead of OptionField.
        case DP.Pin_OutputCurrent:
          return new AnyPinOption(OptionItem.CONSTANT_CURRENT);
        case DP.Pin_OutputType:
          return new FixPinOutputType();
        case DP.Pin_QioOutputType:
          return new AnyPinOption(OptionItem.Ny2QioOutputType);
        case DP.Pin_Reset:
          return new AnyPinOption(OptionItem.RESET);
        case DP.Pin_SinkCurrent:
          return new AnyPinOption(OptionItem.SINK_CURRENT);
        case DP.Pin_TriggerFunction:
          return new AnyPinOption(OptionItem.TRIGGER_FUNCTION);
        // The trigger mode field takes three keys at once. The 2nd variant passes the matching _2
        // keys in the same order, so the two sets must be kept in step.
        case DP.Pin_TriggerMode:
          return new AnyPinOption(OptionItem.TRIGGER_MODE_0
                                , OptionItem.TRIGGER_MODE_1
                                , OptionItem.TRIGGER_MODE_2);
        case DP.Pin_TriggerMode_2nd:
          return new AnyPinOption(OptionItem.TRIGGER_MODE_0_2
                                , OptionItem.TRIGGER_MODE_1_2
                                , OptionItem.TRIGGER_MODE_2_2);
        case DP.Pin_Debounce_2nd:
          return new AnyPinOption(OptionItem.DEBOUNCE_2);
        // Signal_Index uses the section-specific Ny1SectionIndexColumn. The step index columns
        // further down use IndexColumn with the same hex digit count of 3.
        case DP.Signal_Index:
          return new Ny1SectionIndexColumn(DigiType.Hex, 3);
        case DP.Signal_Section:
          return new TableColumn(OptionItem.SECTION_NAME);
        case DP.Signal_Length:
          return new Ny1PlayTimeField();
        case DP.Signal_JumpRom:
          return new HexTableColumn(OptionItem.SECTION_NEXT);
        // RomSize and RomSizeInternal both read FILE_SIZE. Only the column class differs, so that
        // class alone decides how each column shows the value.
        case DP.Signal_RomSize:
          return new NumberHexColumn(OptionItem.FILE_SIZE);
        case DP.Signal_RomSizeInternal:
          return new InternalRomSizeColumn(OptionItem.FILE_SIZE);
        // Among the Misc_ items, only the section subtitle receives config together with its key.
        case DP.Misc_SectionSubTitle:
          return new Ny1SectionSubTitle(config, OptionItem.DOC_SECTION_SUB_TITLE);
        // OKY1 and OKY2 both construct MaxSentenceLength with no arguments, so nothing passed here
        // tells the two instances apart.
        case DP.Misc_OKY1_MaxSentenceLength:
          return new MaxSentenceLength();
        case DP.Misc_OKY2_MaxSentenceLength:
          return new MaxSentenceLength();
        case DP.Misc_MaxStepCount:
          return new OptionField(OptionItem.DOC_MAX_STEP_COUNT);
        // The document title, subtitle, note and IC warning are built from config like the PI_
        // fields above. Title and note use NY1-specific classes.
        case DP.PI_Title:
          return new Ny1DocTitleField(config);
        case DP.PI_SubTitle:
          return new DocSubTitleField(config);
        case DP.PI_Note:
          return new Ny1NoteTextField(config);
        case DP.PI_IC_Warning:
          return new IcWarningField(config);
        // The decimal and hex step index columns differ only in DigiType. Both use 3 as the width
        // argument.
        case DP.Sent_StepIndexDecimal:
          return new IndexColumn(DigiType.Decimal, 3);
        case DP.Sent_StepIndexHex:
          return new IndexColumn(DigiType.Hex, 3);
        // These Sent_ cases bind a generic TableColumn to one sentence key each. O1 to O6 and
        // OKY1/OKY2 follow the same pattern.
        case DP.Sent_Sentence:
          return new TableColumn(OptionItem.SENTENCE);
        case DP.Sent_Order:
          return new SentenceOrderColumn();
        case DP.Sent_SectionText:
          return new TableColumn(OptionItem.SECTION_TEXT);
        case DP.Sent_SectionId:
          return new TableColumn(OptionItem.SECTION_ID);
        case DP.Sent_O1:
          return new TableColumn(OptionItem.SENT_O1);
        case DP.Sent_O2:
          return new TableColumn(OptionItem.SENT_O2);
        case DP.Sent_O3:
          return new TableColumn(OptionItem.SENT_O3);
        case DP.Sent_O4:
          return new TableColumn(OptionItem.SENT_O4);
        case DP.Sent_O5:
          return new TableColumn(OptionItem.SENT_O5);
        case DP.Sent_O6:
          return new TableColumn(OptionItem.SENT_O6);
        case DP.Sent_Oky1:
          return new TableColumn(OptionItem.SENT_OKY1);
        case DP.Sent_Oky2:
          return new TableColumn(OptionItem.SENT_OKY2);
        // Total time uses StepTimeColumn, while Sent_Length below reuses Ny1PlayTimeField, the
        // same field class as Signal_Length.
        case DP.Sent_TotalTime:
          return new StepTimeColumn();
        case DP.Sent_Extension:
          return new TableColumn(OptionItem.SENT_EXTENSION);
        case DP.Sent_Length:
          return new Ny1PlayTimeField();
        // Both trigger pin function items construct TriggerPinField with no arguments, unlike the
        // range fields that follow.
        case DP.Sent_TriggerPinFunc:
          return new TriggerPinField();
        case DP.Sent_TriggerPinFunc_2nd:
          return new TriggerPinField();
        // The first and 2nd trigger ranges share TriggerRangeField and differ only by the integer
        // passed, 0 for the first and 1 for the 2nd.
        case DP.Sent_TriggerPinRange:
          return new TriggerRangeField(0);
        case DP.Sent_TriggerPinRange_2nd:
          return new TriggerRangeField(1);
        // Each range field takes an ADDRESS key and a STEP key from the same status group, for
        // example IO_STATUS_1_ADDRESS with IO_STATUS_1_STEP. Mixing keys from group 1 and group 2
        // would pair unrelated values.
        case DP.Sent_IoRange:
          return new IoSentenceRangeField(OptionItem.IO_STATUS_1_ADDRESS
                                        , OptionItem.IO_STATUS_1_STEP);
        case DP.Sent_IoRange_2nd:
          return new IoSentenceRangeField(OptionItem.IO_STATUS_2_ADDRESS
                                        , OptionItem.IO_STATUS_2_STEP);
        // POP ranges follow the same address-and-step pairing as the IO ranges, with group 2 for
        // the 2nd variant.
        case DP.Sent_PopRange:
          return new IoSentenceRangeField(OptionItem.POP_STATUS_1_ADDRESS
                                        , OptionItem.POP_STATUS_1_STEP);
        case DP.Sent_PopRange_2nd:
          return new IoSentenceRangeField(OptionItem.POP_STATUS_2_ADDRESS
                                        , OptionItem.POP_STATUS_2_STEP);
        // JUMP ranges complete the three status families (IO, POP, JUMP), each with a first and a
        // 2nd pair.
        case DP.Sent_JumpRange:
          return new IoSentenceRangeField(OptionItem.JUMP_STATUS_1_ADDRESS
                                        , OptionItem.JUMP_STATUS_1_STEP);
        case DP.Sent_JumpRange_2nd:
          return new IoSentenceRangeField(OptionItem.JUMP_STATUS_2_ADDRESS
                                        , OptionItem.JUMP_STATUS_2_STEP);
      }
      // Any DP value not listed above reaches this line, so callers get null rather than an
      // exception, and a DP value added later yields no field until it has a case here.
      return null;
    }
    #endregion
  }
}
