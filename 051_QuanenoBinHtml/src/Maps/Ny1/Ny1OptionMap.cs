/*
 * Maps each DP display item to the IOptionField object that renders it in the Ny1 layout, through
 * a single switch in CreateField. Every matched case builds a new field object, so no field
 * instance is shared between calls or between display items. Project information fields and the
 * document title, subtitle and note fields receive the config passed in. Option, pin, section and
 * sentence fields are built only from OptionItem keys and fixed arguments. A DP value with no case
 * here yields null rather than a field.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.OptionFields;
using Quaneno.Bin.Html.Core.OptionFields.Section;
using Quaneno.Bin.Html.Core.OptionFields.Misc;
using Quaneno.Bin.Html.Core.OptionFields.Ny1;
using Quaneno.Bin.Html.Core.ProjectOption;
using Quaneno.Bin.Html.Core.OptionFields.Ny2;

namespace Quaneno.Bin.Html.Maps.Ny1 {
	/// <summary>
	/// Supplies the Ny1 variant of the field factory that AbstractOptionMap declares. It has no
	/// fields of its own, so its result depends only on the display item and the config passed in.
	/// </summary>
	internal class Ny1OptionMap : AbstractOptionMap {
        /// <summary>
        /// Returns a new field for displayItem. Only the constructors that take config receive it,
        /// so a null config reaches only those fields. Several display items share a field type or
        /// an OptionItem; for example, Signal_Length and Sent_Length both yield Ny1PlayTimeField.
        /// </summary>
        protected override IOptionField CreateField(DP displayItem, IConfigImp config) {
            switch (displayItem) {
                #region piii Project_Information_Info
            // PI_NullSpace, NullSpace and Pin_NullSpace each produce a NullOptionField, so the
            // same type is used in all three groups.
            case DP.PI_NullSpace:
                return new NullOptionField();
            // Every project information case passes config and no OptionItem key.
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
            // PI_CodeChecksum maps to the Checksum class, which is separate from the FileChecksum
            // class used for PI_FileChecksum.
            case DP.PI_CodeChecksum:
                return new Checksum(config);
            case DP.PI_NyCoderVersion:
                return new NyCoderVersion(config);
            case DP.PI_TrimOsc:
                return new TrimOscField(config);
            #endregion piii Project_Information_Info

                #region opt Project_Information_Options
            // Every case in this group except NullSpace wraps its matching OptionItem in a plain
            // OptionField. Adding an option therefore means adding one case that names its key.
            case DP.ConstantCurrent:
                return new OptionField(OptionItem.CONSTANT_CURRENT);
            case DP.CurrentTrimModule:
                return new OptionField(OptionItem.CURRENT_TRIM_MODULE);
            case DP.CurrentTrimOption:
                return new OptionField(OptionItem.CURRENT_TRIM_OPTION);
            case DP.CurrentTrim:
                return new OptionField(OptionItem.CURRENT_TRIM);
            // The numbered variants EdgeLoop1 and EdgeLoop2 and the unnumbered EdgeLoop each map
            // to their own OptionItem, so each is read independently of the others.
            case DP.EdgeLoop1:
                return new OptionField(OptionItem.EDGE_LOOP_1);
            case DP.EdgeLoop2:
                return new OptionField(OptionItem.EDGE_LOOP_2);
            case DP.EdgeLoop:
                return new OptionField(OptionItem.EDGE_LOOP);
            case DP.LVR:
                return new OptionField(OptionItem.LVR);
            case DP.LevelSequential1:
                return new OptionField(OptionItem.LEVEL_SEQUENTIAL_1);
            case DP.LevelSequential2:
                return new OptionField(OptionItem.LEVEL_SEQUENTIAL_2);
            case DP.LevelSequential:
                return new OptionField(OptionItem.LEVEL_SEQUENTIAL);
            case DP.LevelStop:
                return new OptionField(OptionItem.LEVEL_STOP);
            case DP.LoopEnd1:
                return new OptionField(OptionItem.LOOP_END_1);
            case DP.LoopEnd2:
                return new OptionField(OptionItem.LOOP_END_2);
            case DP.LoopEnd:
                return new OptionField(OptionItem.LOOP_END);
            case DP.LoopOnOff1:
                return new OptionField(OptionItem.LOOP_ON_OFF_1);
            case DP.LoopOnOff2:
                return new OptionField(OptionItem.LOOP_ON_OFF_2);
            case DP.LoopOnOff:
                return new OptionField(OptionItem.LOOP_ON_OFF);
            case DP.LvrLevel:
                return new OptionField(OptionItem.LVR_LEVEL);
            case DP.ModeSwitchKey:
                return new OptionField(OptionItem.MODE_SWITCH_KEY);
            case DP.ModeSwitch:
                return new OptionField(OptionItem.MODE_SWITCH);
            case DP.NoiseTriggerIo1:
                return new OptionField(OptionItem.NOISE_TRIGGER_IO_1);
            case DP.NoiseTrigger:
                return new OptionField(OptionItem.NOISE_TRIGGER);
            case DP.NullSpace:
                return new NullOptionField();
            case DP.PauseResume:
                return new OptionField(OptionItem.PAUSE_RESUME);
            case DP.PolLoopOnOff:
                return new OptionField(OptionItem.POL_LOOP_ON_OFF);
            case DP.PolSequential:
                return new OptionField(OptionItem.POL_SEQUENTIAL);
            case DP.PopAtModeSwitch:
                return new OptionField(OptionItem.POP_AT_MODE_SWITCH);
            case DP.PopTogglePause:
                return new OptionField(OptionItem.POP_TOGGLE_PAUSE);
            case DP.PowerOnInterrupt:
                return new OptionField(OptionItem.POWER_ON_INTERRUPT);
            case DP.PowerOnLoop:
                return new OptionField(OptionItem.POWER_ON_LOOP);
            case DP.PowerOnPlay:
                return new OptionField(OptionItem.POWER_ON_PLAY);
            case DP.PowerOnSentence:
                return new OptionField(OptionItem.POWER_ON_SENTENCE);
            case DP.ResetStrength:
                return new OptionField(OptionItem.RESET_STRENGTH);
            case DP.TimeBase:
                return new OptionField(OptionItem.TIME_BASE);
            case DP.ToggleOnOff1:
                return new OptionField(OptionItem.TOGGLE_ON_OFF_1);
            case DP.ToggleOnOff2:
                return new OptionField(OptionItem.TOGGLE_ON_OFF_2);
            case DP.ToggleOnOffKey1:
                return new OptionField(OptionItem.TOGGLE_ON_OFF_KEY_1);
            case DP.ToggleOnOffKey2:
                return new OptionField(OptionItem.TOGGLE_ON_OFF_KEY_2);
            case DP.ToggleOnOffKey:
                return new OptionField(OptionItem.TOGGLE_ON_OFF_KEY);
            case DP.ToggleOnOff:
                return new OptionField(OptionItem.TOGGLE_ON_OFF);
            case DP.Voltage:
                return new OptionField(OptionItem.VOLTAGE);
            #endregion opt Project_Information_Options

                #region pin Pin_Elemenet_Display
            // Pin items wrap OptionItem keys in AnyPinOption, with two exceptions: Pin_NullSpace,
            // and Pin_OutputType, which builds a FixPinOutputType that takes no key.
            case DP.Pin_NullSpace:
                return new NullOptionField();
            case DP.Pin_ConnectedType:
                return new AnyPinOption(OptionItem.PIN_CONNECTED_TYPE);
            case DP.Pin_Debounce:
                return new AnyPinOption(OptionItem.PIN_TRIGGER_DEBOUNCE);
            case DP.Pin_InputType:
                return new AnyPinOption(OptionItem.PIN_INPUT_TYPE);
            case DP.Pin_IoMode:
                return new AnyPinOption(OptionItem.PIN_IO_MODE);
            // Pin_OutputCurrent reuses the CONSTANT_CURRENT item, which the ConstantCurrent option
            // above also uses, but here it is wrapped in AnyPinOption instead of OptionField.
            case DP.Pin_OutputCurrent:
                return new AnyPinOption(OptionItem.CONSTANT_CURRENT);
            case DP.Pin_OutputType:
                return new FixPinOutputType();
            case DP.Pin_QioOutputType:
                return new AnyPinOption(OptionItem.PIN_QIO_OUTPUT_TYPE);
            case DP.Pin_Reset:
                return new AnyPinOption(OptionItem.PIN_RESET);
            case DP.Pin_SinkCurrent:
                return new AnyPinOption(OptionItem.PIN_SINK_CURRENT);
            case DP.Pin_TriggerFunction:
                return new AnyPinOption(OptionItem.PIN_TRIGGER_FUNCTION);
            // AnyPinOption accepts several keys. Trigger mode passes three items, and the _2nd
            // case passes the matching SCD items in the same order. Pin_Debounce_2nd pairs with
            // Pin_Debounce in the same way.
            case DP.Pin_TriggerMode:
                return new AnyPinOption(OptionItem.PIN_TRIGGER_MODE_1, OptionItem.PIN_TRIGGER_MODE_2, OptionItem.PIN_TRIGGER_MODE_3);
            case DP.Pin_TriggerMode_2nd:
                return new AnyPinOption(OptionItem.PIN_TRIGGER_MODE_1_SCD, OptionItem.PIN_TRIGGER_MODE_2_SCD, OptionItem.PIN_TRIGGER_MODE_3_SCD);
            case DP.Pin_Debounce_2nd:
                return new AnyPinOption(OptionItem.PIN_TRIGGER_DEBOUNCE_SCD);
            #endregion pin Pin_Elemenet_Display

                #region svi Signal_Voice_Information
            // Signal_Index uses the section index column with DigiType.Hex and 3, whereas the
            // sentence step indexes further down use the general IndexColumn.
            case DP.Signal_Index:
                return new Ny1SectionIndexColumn(DigiType.Hex, 3);
            case DP.Signal_Section:
                return new TableColumn(OptionItem.SECTION_SECTION_ID, false);
            case DP.Signal_Length:
                return new Ny1PlayTimeField();
            case DP.Signal_JumpRom:
                return new HexTableColumn(OptionItem.SECTION_JUMP_ROM);
            // Both ROM size columns read SECTION_ROM_SIZE; only the column class differs,
            // RomSizeColumn versus InternalRomSizeColumn.
            case DP.Signal_RomSize:
                return new RomSizeColumn(OptionItem.SECTION_ROM_SIZE);
            case DP.Signal_RomSizeInternal:
                return new InternalRomSizeColumn(OptionItem.SECTION_ROM_SIZE);
            #endregion svi Signal_Voice_Information

                #region spi Secondary_Project_Information
            // Misc_SectionSubTitle is the only case in this group that takes config, and it is
            // given the MISC_TITLE key as well.
            case DP.Misc_SectionSubTitle:
                return new Ny1SectionSubTitle(config, OptionItem.MISC_TITLE);
			case DP.Misc_MaxSentenceLength:
				return new MaxSentenceLength();
			case DP.Misc_MaxStepCount:
				return new OptionField(OptionItem.MAX_STEP_COUNT);
            #endregion spi Secondary_Project_Information

                #region tpi Tertiary_Project_Information
            // Title and note use Ny1 classes, while the subtitle uses DocSubTitleField; all three
            // take config.
            case DP.PI_Title:
                return new Ny1DocTitleField(config);
            case DP.PI_SubTitle:
                return new DocSubTitleField(config);
            case DP.PI_Note:
                return new Ny1NoteTextField(config);
            #endregion tpi Tertiary_Project_Information

                #region stability Code Stable API (Not supposed to be changed)
            // The decimal and hex step index columns differ only in DigiType; both pass 3 as the
            // second argument.
            case DP.Sent_StepIndexDecimal:
                return new IndexColumn(DigiType.Decimal, 3);
            case DP.Sent_StepIndexHex:
                return new IndexColumn(DigiType.Hex, 3);
            // Plain sentence columns are TableColumn instances with an OptionItem key and false as
            // the second argument. Sent_O1 to Sent_O6 map one to one onto SENT_OPERATION_VALUE_1
            // to SENT_OPERATION_VALUE_6.
            case DP.Sent_Sentence:
                return new TableColumn(OptionItem.SENT_SENTENCE, false);
            case DP.Sent_Order:
                return new SentenceOrderColumn();
            case DP.Sent_SectionText:
                return new TableColumn(OptionItem.SENT_SECTION_TEXT, false);
            case DP.Sent_SectionId:
                return new TableColumn(OptionItem.SENT_SECTION_ID, false);
            case DP.Sent_O1:
                return new TableColumn(OptionItem.SENT_OPERATION_VALUE_1, false);
            case DP.Sent_O2:
                return new TableColumn(OptionItem.SENT_OPERATION_VALUE_2, false);
            case DP.Sent_O3:
                return new TableColumn(OptionItem.SENT_OPERATION_VALUE_3, false);
            case DP.Sent_O4:
                return new TableColumn(OptionItem.SENT_OPERATION_VALUE_4, false);
            case DP.Sent_O5:
                return new TableColumn(OptionItem.SENT_OPERATION_VALUE_5, false);
            case DP.Sent_O6:
                return new TableColumn(OptionItem.SENT_OPERATION_VALUE_6, false);
            case DP.Sent_Oky1:
                return new TableColumn(OptionItem.SENT_OKY_GROUP, false);
            case DP.Sent_Oky2:
                return new TableColumn(OptionItem.SENT_OKY_GROUP_2, false);
            // Sent_TotalTime uses StepTimeColumn, while Sent_Length reuses the Ny1PlayTimeField
            // from the section group.
            case DP.Sent_TotalTime:
                return new StepTimeColumn();
            case DP.Sent_Extension:
                return new TableColumn(OptionItem.SENT_EXTENSION, false);
            case DP.Sent_Length:
                return new Ny1PlayTimeField();
            case DP.Sent_TriggerPinFunc:
                return new TriggerPinField();
            case DP.Sent_TriggerPinFunc_2nd:
                return new TriggerPinField();
            // The two trigger range fields differ only in the integer passed: 0 for
            // Sent_TriggerPinRange and 1 for Sent_TriggerPinRange_2nd.
            case DP.Sent_TriggerPinRange:
                return new TriggerRangeField(0);
            case DP.Sent_TriggerPinRange_2nd:
                return new TriggerRangeField(1);
            // Each range case pairs an A key with a B key. The _2nd cases switch to the keys
            // suffixed _2, in the same way for the IO, POP and dual jump ranges.
            case DP.Sent_IoRange:
                return new IoSentenceRangeField(OptionItem.SENT_IO_A_RANGE, OptionItem.SENT_IO_B_RANGE);
            case DP.Sent_IoRange_2nd:
                return new IoSentenceRangeField(OptionItem.SENT_IO_A_RANGE_2, OptionItem.SENT_IO_B_RANGE_2);
            case DP.Sent_PopRange:
                return new IoSentenceRangeField(OptionItem.SENT_POP_A_RANGE, OptionItem.SENT_POP_B_RANGE);
            case DP.Sent_PopRange_2nd:
                return new IoSentenceRangeField(OptionItem.SENT_POP_A_RANGE_2, OptionItem.SENT_POP_B_RANGE_2);
            case DP.Sent_JumpRange:
                return new IoSentenceRangeField(OptionItem.SENT_DUAL_JUMP_A_RANGE, OptionItem.SENT_DUAL_JUMP_B_RANGE);
            case DP.Sent_JumpRange_2nd:
                return new IoSentenceRangeField(OptionItem.SENT_DUAL_JUMP_A_RANGE_2, OptionItem.SENT_DUAL_JUMP_B_RANGE_2);
            #endregion stability Code Stable API (Not supposed to be changed)
            // Any DP value not listed above returns null instead of throwing, so a missing case
            // surfaces as a null field rather than as an exception here.
            default:
                return null;
            }
        }
	}
}
