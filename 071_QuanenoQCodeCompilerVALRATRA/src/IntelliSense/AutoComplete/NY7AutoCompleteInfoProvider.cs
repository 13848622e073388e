/*
 * Supplies auto-complete candidates for this target, chosen by section id. The OPTION section
 * lists option keywords that the given mask ROM body supports. The IO and PATH sections list fixed
 * sets of reserved-word aliases, and every other section gets none. Candidates are returned as
 * lazily built sequences of AutoCompleteItem, whose Text is the keyword's QC text. Only the option
 * list depends on the target body; the IO and PATH lists are the same for every body.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Compiler.Options;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.IntelliSense.AutoComplete
{
    /// <summary>
    /// Implements only the per-section lookup that AutoCompleteInfoProviderBase declares.
    /// </summary>
    class NY7AutoCompleteInfoProvider : AutoCompleteInfoProviderBase
    {
        /// <summary>
        /// Target body passed to each option's Supports test; it is not consulted for IO or PATH
        /// items.
        /// </summary>
        private IMaskRom targetBody;
        /// <summary>
        /// The body is stored as given, and collectOption passes it to Supports on every call.
        /// </summary>
        public NY7AutoCompleteInfoProvider(IMaskRom body)
        {
            this.targetBody = body;
        }
        /// <summary>
        /// Maps a section to its candidate source. Any section not listed here yields an empty
        /// array rather than null, so the result can always be enumerated.
        /// </summary>
        protected override IEnumerable<AutoCompleteItem> GetAvailableItemBySection(SectionId sectionId)
        {
            switch (sectionId)
            {
                case SectionId.OPTION: return collectOption();
                case SectionId.IO: return collectIo();
                case SectionId.PATH: return collectPath();
                default: return new AutoCompleteItem[0];
            }
        }

        /// <summary>
        /// Builds the option keywords from the OptionId enum, and a value is listed only if it
        /// passes three tests. It must not be UNSUPPORTED, its enum field must carry an
        /// OptionAttribute whose Section is OPTION, and Supports must return true for the target
        /// body. Enum.GetValues orders values by their underlying number, so the list follows that
        /// order, not declaration order.
        /// </summary>
        private IEnumerable<AutoCompleteItem> collectOption()
        {
            // The list is filled eagerly, so the reflection and Supports checks run once per call
            // rather than on each enumeration of the result.
            List<string> list = new List<string>();
            // OfType turns the untyped Array from GetValues into a typed sequence, so the loop
            // variable needs no further cast.
            foreach (OptionId id in Enum.GetValues(typeof(OptionId)).OfType<OptionId>())
            {
                // UNSUPPORTED is excluded before any reflection, whatever attribute it carries.
                if (!OptionId.UNSUPPORTED.Equals(id))
                {
                    // Reads attributes from the enum field named by ToString. A value with no
                    // OptionAttribute gives null and is skipped below; if several are present,
                    // only the first is used.
                    var info = id.GetType().GetMember(id.ToString()).First().GetCustomAttributes(false).OfType<OptionAttribute>().FirstOrDefault();
                    // An option whose attribute names another section is left out, and so is one
                    // the body does not support.
                    if (info!=null && info.Section == SectionId.OPTION && id.Supports(targetBody))
                    {
                        // The user sees the QC text of the id, not its enum name.
                        list.Add(id.QcText());
                    }
                }
            }
            // Select is deferred, so a new AutoCompleteItem is created for each text every time
            // the result is enumerated, and items are not the same objects from one enumeration to
            // the next.
            return list.Select(text => { return new AutoCompleteItem { Text = text }; });
        }
        /// <summary>
        /// Returns the IO-section aliases in the listed order, with no filtering by target body.
        /// </summary>
        private IEnumerable<AutoCompleteItem> collectIo()
        {
            // An alias added here becomes a candidate for every body, and its position in the
            // array is its position in the result.
            return new ReservedWordId[] {
                ReservedWordId.IN_BB_ALIAS,
                ReservedWordId.IN_ANODE_ALIAS,
                ReservedWordId.IN_MENU_ALIAS,
                ReservedWordId.IN_SIGNAL_ALIAS,
                ReservedWordId.IN_AD_ALIAS,
                ReservedWordId.IN_CATHODE_ALIAS,
                ReservedWordId.IN_CH01_ALIAS,
                ReservedWordId.IN_CH01C_ALIAS,
                ReservedWordId.IN_CH02_ALIAS,
                ReservedWordId.IN_CH02C_ALIAS,
                ReservedWordId.IN_CH03_ALIAS,
                ReservedWordId.IN_CH04_ALIAS,
                ReservedWordId.IN_CH05_ALIAS,
                ReservedWordId.IN_CH06_ALIAS,
                ReservedWordId.IN_CH07_ALIAS,
                ReservedWordId.IN_CH08_ALIAS,
                ReservedWordId.IN_CH09_ALIAS,
                ReservedWordId.IN_IR_ALIAS,
                ReservedWordId.IN_CA_ALIAS,
                ReservedWordId.IN_CL_ALIAS,
                ReservedWordId.IN_CB_ALIAS,
                ReservedWordId.IN_CR_ALIAS,
                ReservedWordId.IN_KS_ALIAS,
            }.Select(id => { return new AutoCompleteItem { Text = id.QcText() }; });
        }
        /// <summary>
        /// Returns the PATH-section aliases, with no filtering by target body; they include output,
        /// volume, pitch, LFO, pan and wait keywords among others.
        /// </summary>
        private IEnumerable<AutoCompleteItem> collectPath()
        {
            // As in collectIo, a new array is built on each call, and QcText runs only when the
            // returned sequence is enumerated, once per alias per enumeration.
            return new ReservedWordId[] {
                ReservedWordId.OUTPUT_SWITCH_ALIAS,
                ReservedWordId.OUTPUT_LED_ALIAS,
                ReservedWordId.VOLTAGE_RANGE_ALIAS,
                ReservedWordId.PLAYING_CHECK_ALIAS,
                ReservedWordId.IR_STOP_ALIAS,
                ReservedWordId.SWITCH_POLLING_ALIAS,
                ReservedWordId.SWITCH_COUNT_ALIAS,
                ReservedWordId.NOTE_ON_ALIAS,
                ReservedWordId.SWITCH_POLLING_STOP_ALIAS,
                ReservedWordId.MC_ADD_ALIAS,
                ReservedWordId.MC_SET_ALIAS,
                ReservedWordId.MC_ADD_SET_SKIP_ALIAS,
                ReservedWordId.MC_ADD_XY_ALIAS,
                ReservedWordId.MP_ADD_ALIAS,
                ReservedWordId.MC_ADD_PULSE_ALIAS,
                ReservedWordId.MC_ADD_SKIP_ALIAS,
                ReservedWordId.MC_ADD_ALL_ALIAS,
                ReservedWordId.PORT_ON_ALIAS,
                ReservedWordId.PORT_OFF_ALIAS,
                ReservedWordId.PORT_H_ALIAS,
                ReservedWordId.PORT_L_ALIAS,
                ReservedWordId.ECHO_NO_ALIAS,
                ReservedWordId.ECHO_YES_ALIAS,
                ReservedWordId.ECHO_2YES_ALIAS,
                ReservedWordId.ECHO_PULSE_ALIAS,
                ReservedWordId.PEDAL_NEXT_ALIAS,
                ReservedWordId.PEDAL_OFF_ALIAS,
                ReservedWordId.PEDAL_ON_ALIAS,
                ReservedWordId.ECHO_OUT_A_ALIAS,
                ReservedWordId.ECHO_OUT_B_ALIAS,
                ReservedWordId.DELETE_STOP_ALIAS,
                ReservedWordId.CH3_LOOP_ON_ALIAS,
                ReservedWordId.CH3_LOOP_OFF_ALIAS,
                ReservedWordId.LEFT_INF_ALIAS,
                ReservedWordId.CLEAR_NUMBER_ALIAS,
                ReservedWordId.CLEAR_ADDRESS_ALIAS,
                ReservedWordId.SWITCH_PULSE_ALIAS,
                ReservedWordId.SWITCH_HOLD_8_ALIAS,
                ReservedWordId.SWITCH_HOLD_12_ALIAS,
                ReservedWordId.SWITCH_HOLD_MAX_ALIAS,
                ReservedWordId.LED_PULSE_ALIAS,
                ReservedWordId.LED_OFF_ALIAS,
                ReservedWordId.LED_ON_ALIAS,
                ReservedWordId.LED_HOLD_8_ALIAS,
                ReservedWordId.LED_HOLD_12_ALIAS,
                ReservedWordId.LED_HOLD_MAX_ALIAS,
                ReservedWordId.VOLUME_0_ALIAS,
                ReservedWordId.VOLUME_MINUS_12_ALIAS,
                ReservedWordId.VOLUME_6_ALIAS,
                ReservedWordId.VOLUME_PLUS_6_ALIAS,
                ReservedWordId.VOLUME_PLUS_12_ALIAS,
                ReservedWordId.VOLUME_PLUS_24_ALIAS,
                ReservedWordId.VOLUME_MINUS_60_ALIAS,
                ReservedWordId.VOLUME_MINUS_INF_ALIAS,
                ReservedWordId.VOLUME_OL_ALIAS,
                ReservedWordId.VOLUME_CL_ALIAS,
                ReservedWordId.VOLUME_MINUS_28_ALIAS,
                ReservedWordId.VOLUME_MINUS_12_5_ALIAS,
                ReservedWordId.VOLUME_MINUS_6_ALIAS,
                ReservedWordId.VOLUME_MINUS_3_ALIAS,
                ReservedWordId.VOLUME_MINUS_1_5_ALIAS,
                ReservedWordId.VOLUME_PLUS_1_5_ALIAS,
                ReservedWordId.VOLUME_PLUS_3_ALIAS,
                ReservedWordId.VOLUME_PLUS_9_ALIAS,
                ReservedWordId.VOLUME_PLUS_18_ALIAS,
                ReservedWordId.PITCH_0_ALIAS,
                ReservedWordId.PITCH_MINUS_INF_ALIAS,
                ReservedWordId.PITCH_MINUS_12_5_ALIAS,
                ReservedWordId.PITCH_MINUS_12_ALIAS,
                ReservedWordId.PITCH_MINUS_6_ALIAS,
                ReservedWordId.PITCH_PLUS_12_ALIAS,
                ReservedWordId.PITCH_PLUS_6_ALIAS,
                ReservedWordId.PITCH_PLUS_12_5_ALIAS,
                ReservedWordId.PITCH_MINUS_6_25_ALIAS,
                ReservedWordId.PITCH_PLUS_6_25_ALIAS,
                ReservedWordId.PITCH_ON_ALIAS,
                ReservedWordId.PITCH_OFF_ALIAS,
                ReservedWordId.PITCH_KS_ALIAS,
                ReservedWordId.LFO_ON_ALIAS,
                ReservedWordId.LFO_OFF_ALIAS,
                ReservedWordId.LFO_PLUS_3_0_ALIAS,
                ReservedWordId.LFO_PLUS_2_25_ALIAS,
                ReservedWordId.LFO_PLUS_1_5_ALIAS,
                ReservedWordId.LFO_PLUS_0_75_ALIAS,
                ReservedWordId.LFO_0_375_ALIAS,
                ReservedWordId.LFO_MINUS_0_75_ALIAS,
                ReservedWordId.LFO_MINUS_1_5_ALIAS,
                ReservedWordId.LFO_MINUS_2_25_ALIAS,
                ReservedWordId.LFO_MINUS_3_0_ALIAS,
                ReservedWordId.LFO_PLUS_1_0_ALIAS,
                ReservedWordId.LFO_PLUS_2_0_ALIAS,
                ReservedWordId.LFO_MINUS_2_0_ALIAS,
                ReservedWordId.LFO_MINUS_1_0_ALIAS,
                ReservedWordId.LFO_PLUS_3_125_ALIAS,
                ReservedWordId.LFO_PLUS_3_0_3_3125_ALIAS,
                ReservedWordId.PAN_MINUS_INF_ALIAS,
                ReservedWordId.PAN_MINUS_13_ALIAS,
                ReservedWordId.PAN_MINUS_10_ALIAS,
                ReservedWordId.PAN_MINUS_8_ALIAS,
                ReservedWordId.PAN_MINUS_6_ALIAS,
                ReservedWordId.PAN_MINUS_4_ALIAS,
                ReservedWordId.PAN_MINUS_2_ALIAS,
                ReservedWordId.PAN_0_ALIAS,
                ReservedWordId.PAN_PLUS_2_ALIAS,
                ReservedWordId.PAN_PLUS_4_ALIAS,
                ReservedWordId.PAN_PLUS_6_ALIAS,
                ReservedWordId.PAN_PLUS_8_ALIAS,
                ReservedWordId.PAN_PLUS_10_ALIAS,
                ReservedWordId.PAN_PLUS_13_ALIAS,
                ReservedWordId.WAIT_DEFAULT_TIME_ALIAS,
                ReservedWordId.WAIT_MAX_TIME_ALIAS,
                ReservedWordId.WAIT_FINISH_ALIAS,
                ReservedWordId.WAIT_SKIP_ALIAS,
                ReservedWordId.WAIT_BEAT_ALIAS,
                ReservedWordId.BANK1_MELODY_PCM_ALIAS,
                ReservedWordId.BANK2_MELODY_PCM_ALIAS,
                ReservedWordId.HAPPOKINIANNAPAGODAPA_ALIAS,
                ReservedWordId.BBEDGE_R_ALIAS,
                ReservedWordId.BBEDGE_RC_ALIAS,
                ReservedWordId.BBEDGE_L_ALIAS,
                ReservedWordId.BBEDGE_LC_ALIAS,
                ReservedWordId.BBVOW_R_ALIAS,
                ReservedWordId.BBVOW_RC_ALIAS,
                ReservedWordId.BBVOW_L_ALIAS,
                ReservedWordId.BBVOW_LC_ALIAS,
                ReservedWordId.BBVOW_N0_ALIAS,
                ReservedWordId.BBVOW_N1_ALIAS,
                ReservedWordId.BBVOW_N2_ALIAS,
                ReservedWordId.BBVOW_N3_ALIAS,
                ReservedWordId.BBVOW_N4_ALIAS,
                ReservedWordId.BBVOW_N5_ALIAS,
                ReservedWordId.BBVOW_N6_ALIAS,
                ReservedWordId.BBVOW_N7_ALIAS,
                ReservedWordId.SE_ARPEGGIO01_ALIAS,
                ReservedWordId.SE_ARPEGGIO02_ALIAS,
                ReservedWordId.SE_ARPEGGIO03_ALIAS,
                ReservedWordId.SE_ARPEGGIO04_ALIAS,
                ReservedWordId.SE_ARPEGGIO05_ALIAS,
                ReservedWordId.SE_ARPEGGIO06_ALIAS,
                ReservedWordId.SE_ARPEGGIO07_ALIAS,
                ReservedWordId.SE_REVERSE_ALIAS,
                ReservedWordId.SE_RIM_ALIAS,
                ReservedWordId.SE_BREAK_ALIAS,
                ReservedWordId.SE_BREAK2_ALIAS,
                ReservedWordId.SE_GATE_ALIAS,
                ReservedWordId.SE_GATE2_ALIAS,
                ReservedWordId.SE_HIHAT_ALIAS,
                ReservedWordId.SE_PCM1_ALIAS,
                ReservedWordId.SE_PCM2_ALIAS,
                ReservedWordId.SE_PCM3_ALIAS,
                ReservedWordId.TIMER_STOP_ALIAS,
                ReservedWordId.GOSUB_RETURN_ALIAS,
            }.Select(id => { return new AutoCompleteItem { Text = id.QcText() }; });
        }
    }
}
