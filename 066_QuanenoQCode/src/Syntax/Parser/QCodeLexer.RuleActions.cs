/*
 * Runs the lexer's embedded code for a section-aware QCode lexer. Action receives a rule index and
 * an action index after a section rule has matched, and forwards them to a per-rule helper that
 * stores a section constant in currentSection. Sempred is asked, while the lexer is still choosing
 * a token, whether a predicated rule such as IF, GND or OPTION_KEY may match at this point. It
 * forwards the question to a helper that answers through section checks like isPathSection() or
 * isOptionSection(). ANTLR runs lexer actions only after their token is accepted, so a section
 * rule changes currentSection for the text after it, not for itself. Both dispatchers treat an
 * index they do not know as no action and as true.
 */
using System;

using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;
using IToken = Antlr4.Runtime.IToken;
using CommonToken = Antlr4.Runtime.CommonToken;

namespace Quaneno.QCode.Syntax.Parser
{
	public partial class QCodeLexer : Lexer
	{
		/// <summary>
		/// The ANTLR runtime calls this with the index of the lexer rule whose embedded action must
		/// run. Rules 126 to 178 are the ones with actions: one case per rule, each passing the
		/// action index on unchanged. A rule index outside that range falls out of the switch and
		/// nothing happens. Adding or renumbering section rules therefore means these case labels
		/// must be kept in step with the lexer's rule numbering.
		/// </summary>
		public override void Action(RuleContext _localctx, int ruleIndex, int actionIndex) {
			// Only rules that carry embedded code reach this switch; a lexer rule without an
			// action never causes Action to be called.
			switch (ruleIndex) {
			// Example: when an ACTION_SECTION token is accepted, the runtime passes ruleIndex 126
			// and actionIndex 0, which reaches case 0 in ACTION_SECTION_action.
			case 126: ACTION_SECTION_action(_localctx, actionIndex); break;
			case 127: ACTIONIO_SECTION_action(_localctx, actionIndex); break;
			case 128: ACTIONMARK_SECTION_action(_localctx, actionIndex); break;
			case 129: ASM_SECTION_action(_localctx, actionIndex); break;
			case 130: BACKGROUND1_SECTION_action(_localctx, actionIndex); break;
			case 131: BACKGROUND2_SECTION_action(_localctx, actionIndex); break;
			case 132: BACKGROUND3_SECTION_action(_localctx, actionIndex); break;
			case 133: CORE_SECTION_action(_localctx, actionIndex); break;
			case 134: ENVELOPE_SECTION_action(_localctx, actionIndex); break;
			case 135: IO_SECTION_action(_localctx, actionIndex); break;
			case 136: IO_EXPANDER_SECTION_action(_localctx, actionIndex); break;
			case 137: IOPIN_SECTION_action(_localctx, actionIndex); break;
			case 138: INPUT_STATE_SECTION_action(_localctx, actionIndex); break;
			case 139: INPUT_STATE_EXP0_SECTION_action(_localctx, actionIndex); break;
			case 140: INPUT_STATE_EXP1_SECTION_action(_localctx, actionIndex); break;
			case 141: INPUT_STATE_EXP2_SECTION_action(_localctx, actionIndex); break;
			case 142: INPUT_STATE_EXP3_SECTION_action(_localctx, actionIndex); break;
			case 143: INSTRUMENT_SECTION_action(_localctx, actionIndex); break;
			case 144: INTERRUPT_SECTION_action(_localctx, actionIndex); break;
			case 145: IR_RECEIVE_SECTION_action(_localctx, actionIndex); break;
			case 146: LEDSTRING_SECTION_action(_localctx, actionIndex); break;
			case 147: LEDSTRIP_SECTION_action(_localctx, actionIndex); break;
			case 148: MACRO_SECTION_action(_localctx, actionIndex); break;
			case 149: MDB_SECTION_action(_localctx, actionIndex); break;
			case 150: MELODYMARK_STATE_SECTION_action(_localctx, actionIndex); break;
			case 151: MEMORY_SECTION_action(_localctx, actionIndex); break;
			case 152: MUSIC_SECTION_action(_localctx, actionIndex); break;
			case 153: NOTEON_SECTION_action(_localctx, actionIndex); break;
			case 154: OPTION_SECTION_action(_localctx, actionIndex); break;
			case 155: OUTPUT_STATE_SECTION_action(_localctx, actionIndex); break;
			case 156: OUTPUT_STATE_EXP0_SECTION_action(_localctx, actionIndex); break;
			case 157: OUTPUT_STATE_EXP1_SECTION_action(_localctx, actionIndex); break;
			case 158: OUTPUT_STATE_EXP2_SECTION_action(_localctx, actionIndex); break;
			case 159: OUTPUT_STATE_EXP3_SECTION_action(_localctx, actionIndex); break;
			case 160: PATH_SECTION_action(_localctx, actionIndex); break;
			case 161: PWMIO_SECTION_action(_localctx, actionIndex); break;
			case 162: PWMIO_MARK_SECTION_action(_localctx, actionIndex); break;
			case 163: QIO_SECTION_action(_localctx, actionIndex); break;
			case 164: QIO_CUSTOM_SECTION_action(_localctx, actionIndex); break;
			case 165: RECORD_SECTION_action(_localctx, actionIndex); break;
			case 166: SENTENCE_SECTION_action(_localctx, actionIndex); break;
			case 167: SPI_FLASH_SECTION_action(_localctx, actionIndex); break;
			case 168: SUBROUTINE_SECTION_action(_localctx, actionIndex); break;
			case 169: STORAGE_VARIABLE_SECTION_action(_localctx, actionIndex); break;
			case 170: SYMBOL_SECTION_action(_localctx, actionIndex); break;
			case 171: TABLE_SECTION_action(_localctx, actionIndex); break;
			case 172: TOUCHKEY_FILE_SECTION_action(_localctx, actionIndex); break;
			case 173: VARIABLE_SECTION_action(_localctx, actionIndex); break;
			case 174: VOICE_FILE_SECTION_action(_localctx, actionIndex); break;
			case 175: VR_SECTION_action(_localctx, actionIndex); break;
			case 176: WAVE_MARK_SECTION_action(_localctx, actionIndex); break;
			case 177: C_CODE_SECTION_action(_localctx, actionIndex); break;
			case 178: QFID_SECTION_action(_localctx, actionIndex); break;
			}
		}
		/// <summary>
		/// Action indexes are numbered across the whole lexer, not per rule. This rule owns index
		/// 0, the next owns 1, and so on up to 52. Any other index reaching a helper matches no
		/// case and leaves currentSection as it was.
		/// </summary>
		private void ACTION_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 0:
			                  // Assigning the field is the only side effect, and the token is
			                  // still emitted as usual. The value stays until another section
			                  // rule's action overwrites it, because nothing in this code resets
			                  // it.
			                  currentSection = ACTION_SECTION;
			              
				break;
			}
		}
		private void ACTIONIO_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 1:
			                  currentSection = ACTIONIO_SECTION;
			              
				break;
			}
		}
		private void ACTIONMARK_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 2:
			                  currentSection = ACTIONMARK_SECTION;
			              
				break;
			}
		}
		/// <summary>
		/// ASM_LBRACE is the one predicated rule that calls isAsmSection() in Sempred below.
		/// </summary>
		private void ASM_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 3:
			                  currentSection = ASM_SECTION;
			              
				break;
			}
		}
		private void BACKGROUND1_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 4:
			                  currentSection = BACKGROUND1_SECTION;
			              
				break;
			}
		}
		private void BACKGROUND2_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 5:
			                  currentSection = BACKGROUND2_SECTION;
			              
				break;
			}
		}
		private void BACKGROUND3_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 6:
			                  currentSection = BACKGROUND3_SECTION;
			              
				break;
			}
		}
		private void CORE_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 7:
			                  currentSection = CORE_SECTION;
			              
				break;
			}
		}
		private void ENVELOPE_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 8:
			                  currentSection = ENVELOPE_SECTION;
			              
				break;
			}
		}
		/// <summary>
		/// GND, VDD and IO_ID are the predicated rules that call isIoSection() in Sempred below.
		/// </summary>
		private void IO_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 9:
			                  currentSection = IO_SECTION;
			              
				break;
			}
		}
		private void IO_EXPANDER_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 10:
			                  currentSection = IO_EXPANDER_SECTION;
			              
				break;
			}
		}
		/// <summary>
		/// IOPIN_IO_OD, IOPIN_IO_P, IOPIN_ID and IOPIN_ID2 are gated by isIoPinSection() in Sempred
		/// below.
		/// </summary>
		private void IOPIN_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 11:
			                  currentSection = IOPIN_SECTION;
			              
				break;
			}
		}
		private void INPUT_STATE_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 12:
			                  currentSection = INPUT_STATE_SECTION;
			              
				break;
			}
		}
		/// <summary>
		/// EXP0 to EXP3 each store INPUT_STATE_SECTION rather than a value of their own. Once any
		/// of them has matched, currentSection cannot tell which of the five input state headers
		/// came last, and any comparison against INPUT_STATE_SECTION treats them alike.
		/// </summary>
		private void INPUT_STATE_EXP0_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 13:
			                  currentSection = INPUT_STATE_SECTION;
			              
				break;
			}
		}
		private void INPUT_STATE_EXP1_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 14:
			                  currentSection = INPUT_STATE_SECTION;
			              
				break;
			}
		}
		private void INPUT_STATE_EXP2_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 15:
			                  currentSection = INPUT_STATE_SECTION;
			              
				break;
			}
		}
		private void INPUT_STATE_EXP3_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 16:
			                  currentSection = INPUT_STATE_SECTION;
			              
				break;
			}
		}
		private void INSTRUMENT_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 17:
			                  currentSection = INSTRUMENT_SECTION;
			              
				break;
			}
		}
		private void INTERRUPT_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 18:
			                  currentSection = INTERRUPT_SECTION;
			              
				break;
			}
		}
		/// <summary>
		/// IR_PATH_NAME is the predicated rule that calls isIrReceiveSection().
		/// </summary>
		private void IR_RECEIVE_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 19:
			                  currentSection = IR_RECEIVE_SECTION;
			              
				break;
			}
		}
		private void LEDSTRING_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 20:
			                  currentSection = LEDSTRING_SECTION;
			              
				break;
			}
		}
		/// <summary>
		/// LEDSTR_EQU is the predicated rule that calls isLedStripSection(). LEDSTRING_SECTION
		/// above stores a separate value.
		/// </summary>
		private void LEDSTRIP_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 21:
			                  currentSection = LEDSTRIP_SECTION;
			              
				break;
			}
		}
		private void MACRO_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 22:
			                  currentSection = MACRO_SECTION;
			              
				break;
			}
		}
		private void MDB_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 23:
			                  currentSection = MDB_SECTION;
			              
				break;
			}
		}
		private void MELODYMARK_STATE_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 24:
			                  currentSection = MELODYMARK_STATE_SECTION;
			              
				break;
			}
		}
		private void MEMORY_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 25:
			                  currentSection = MEMORY_SECTION;
			              
				break;
			}
		}
		private void MUSIC_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 26:
			                  currentSection = MUSIC_SECTION;
			              
				break;
			}
		}
		private void NOTEON_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 27:
			                  currentSection = NOTEON_SECTION;
			              
				break;
			}
		}
		/// <summary>
		/// Fifteen predicated rules call isOptionSection(): the fourteen OPTION_ rules plus
		/// PIN_NO_DOT. PERCENT also accepts it as one of its two alternatives.
		/// </summary>
		private void OPTION_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 28:
			                  currentSection = OPTION_SECTION;
			              
				break;
			}
		}
		private void OUTPUT_STATE_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 29:
			                  currentSection = OUTPUT_STATE_SECTION;
			              
				break;
			}
		}
		/// <summary>
		/// As with the input variants, EXP0 to EXP3 here store OUTPUT_STATE_SECTION. The plain
		/// output header and its four expander forms leave the same value in currentSection.
		/// </summary>
		private void OUTPUT_STATE_EXP0_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 30:
			                  currentSection = OUTPUT_STATE_SECTION;
			              
				break;
			}
		}
		private void OUTPUT_STATE_EXP1_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 31:
			                  currentSection = OUTPUT_STATE_SECTION;
			              
				break;
			}
		}
		private void OUTPUT_STATE_EXP2_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 32:
			                  currentSection = OUTPUT_STATE_SECTION;
			              
				break;
			}
		}
		private void OUTPUT_STATE_EXP3_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 33:
			                  currentSection = OUTPUT_STATE_SECTION;
			              
				break;
			}
		}
		/// <summary>
		/// Many predicates below call isPathSection(): TIME_SEC, PERCENT (as an alternative),
		/// SWITCH, FOR, IF, ELSE, STEP, IN, DO, WHILE, PATH_NOTE and PATH_ID.
		/// </summary>
		private void PATH_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 34:
			                  currentSection = PATH_SECTION;
			              
				break;
			}
		}
		private void PWMIO_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 35:
			                  currentSection = PWMIO_SECTION;
			              
				break;
			}
		}
		private void PWMIO_MARK_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 36:
			                  currentSection = PWMIO_MARK_SECTION;
			              
				break;
			}
		}
		private void QIO_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 37:
			                  currentSection = QIO_SECTION;
			              
				break;
			}
		}
		private void QIO_CUSTOM_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 38:
			                  currentSection = QIO_CUSTOM_SECTION;
			              
				break;
			}
		}
		/// <summary>
		/// SIZE and RECORD_ID are the predicated rules that call isRecordSection().
		/// </summary>
		private void RECORD_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 39:
			                  currentSection = RECORD_SECTION;
			              
				break;
			}
		}
		private void SENTENCE_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 40:
			                  currentSection = SENTENCE_SECTION;
			              
				break;
			}
		}
		private void SPI_FLASH_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 41:
			                  currentSection = SPI_FLASH_SECTION;
			              
				break;
			}
		}
		private void SUBROUTINE_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 42:
			                  currentSection = SUBROUTINE_SECTION;
			              
				break;
			}
		}
		private void STORAGE_VARIABLE_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 43:
			                  currentSection = STORAGE_VARIABLE_SECTION;
			              
				break;
			}
		}
		private void SYMBOL_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 44:
			                  currentSection = SYMBOL_SECTION;
			              
				break;
			}
		}
		private void TABLE_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 45:
			                  currentSection = TABLE_SECTION;
			              
				break;
			}
		}
		private void TOUCHKEY_FILE_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 46:
			                  currentSection = TOUCHKEY_FILE_SECTION;
			              
				break;
			}
		}
		private void VARIABLE_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 47:
			                  currentSection = VARIABLE_SECTION;
			              
				break;
			}
		}
		private void VOICE_FILE_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 48:
			                  currentSection = VOICE_FILE_SECTION;
			              
				break;
			}
		}
		/// <summary>
		/// VR_EQU is the predicated rule that calls isVrSection().
		/// </summary>
		private void VR_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 49:
			                  currentSection = VR_SECTION;
			              
				break;
			}
		}
		private void WAVE_MARK_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 50:
			                  currentSection = WAVE_MARK_SECTION;
			              
				break;
			}
		}
		/// <summary>
		/// C_RAW_TEXT is the predicated rule that calls isCCodeSection().
		/// </summary>
		private void C_CODE_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 51:
			                  currentSection = C_CODE_SECTION;
			              
				break;
			}
		}
		/// <summary>
		/// This is the last action index, 52, belonging to rule 178. A new action would take index
		/// 53 and need a case both here and in Action.
		/// </summary>
		private void QFID_SECTION_action(RuleContext _localctx, int actionIndex) {
			switch (actionIndex) {
			case 52:
			                  currentSection = QFID_SECTION;
			              
				break;
			}
		}
		/// <summary>
		/// The runtime calls this while the lexer is still simulating possible matches, passing the
		/// predicated rule's index and the lexer-wide predicate index. Returning false removes that
		/// rule as a candidate at the current input position. The same characters must then match
		/// another rule, so the token type can depend on the current section.
		/// </summary>
		public override bool Sempred(RuleContext _localctx, int ruleIndex, int predIndex) {
			switch (ruleIndex) {
			// Rules 1 to 14 are the OPTION_ rules and share one kind of check. Their predicate
			// indexes run 0 to 13, one below the rule index.
			case 1: return OPTION_V30_sempred(_localctx, predIndex);
			case 2: return OPTION_V45_sempred(_localctx, predIndex);
			case 3: return OPTION_V_sempred(_localctx, predIndex);
			case 4: return OPTION_FD_sempred(_localctx, predIndex);
			case 5: return OPTION_PW_sempred(_localctx, predIndex);
			case 6: return OPTION_PS_sempred(_localctx, predIndex);
			case 7: return OPTION_FREQ_38_sempred(_localctx, predIndex);
			case 8: return OPTION_FREQ_55_sempred(_localctx, predIndex);
			case 9: return OPTION_FREQ_125_sempred(_localctx, predIndex);
			case 10: return OPTION_OHM_sempred(_localctx, predIndex);
			case 11: return OPTION_BPS_sempred(_localctx, predIndex);
			case 12: return OPTION_SIZE_sempred(_localctx, predIndex);
			case 13: return OPTION_KEY_sempred(_localctx, predIndex);
			case 14: return OPTION_RAW_KEY_sempred(_localctx, predIndex);
			case 15: return IOPIN_IO_OD_sempred(_localctx, predIndex);
			case 16: return IOPIN_IO_P_sempred(_localctx, predIndex);
			case 17: return IOPIN_ID_sempred(_localctx, predIndex);
			case 18: return IOPIN_ID2_sempred(_localctx, predIndex);
			case 19: return C_RAW_TEXT_sempred(_localctx, predIndex);
			case 20: return ASM_LBRACE_sempred(_localctx, predIndex);
			// Rule indexes with no case here, such as 21, 22, 56 to 61 or 63, have no predicate
			// and reach the final true.
			case 23: return PIN_NO_DOT_sempred(_localctx, predIndex);
			case 27: return TIME_SEC_sempred(_localctx, predIndex);
			case 28: return SIZE_sempred(_localctx, predIndex);
			// Example: the runtime passes ruleIndex 33 and predIndex 23, which reaches
			// PERCENT_sempred's only case.
			case 33: return PERCENT_sempred(_localctx, predIndex);
			case 34: return FILENAME_LINE_sempred(_localctx, predIndex);
			case 41: return GND_sempred(_localctx, predIndex);
			case 42: return VDD_sempred(_localctx, predIndex);
			case 43: return IO_ID_sempred(_localctx, predIndex);
			case 44: return RECORD_ID_sempred(_localctx, predIndex);
			case 45: return IR_PATH_NAME_sempred(_localctx, predIndex);
			case 46: return SWITCH_sempred(_localctx, predIndex);
			case 47: return FOR_sempred(_localctx, predIndex);
			case 48: return IF_sempred(_localctx, predIndex);
			case 49: return ELSE_sempred(_localctx, predIndex);
			case 50: return STEP_sempred(_localctx, predIndex);
			case 51: return IN_sempred(_localctx, predIndex);
			case 52: return DO_sempred(_localctx, predIndex);
			case 53: return WHILE_sempred(_localctx, predIndex);
			case 54: return PATH_NOTE_sempred(_localctx, predIndex);
			case 55: return PATH_ID_sempred(_localctx, predIndex);
			case 62: return STATE_COLON_sempred(_localctx, predIndex);
			case 64: return FILE_EQU_sempred(_localctx, predIndex);
			case 65: return VR_EQU_sempred(_localctx, predIndex);
			case 66: return LEDSTR_EQU_sempred(_localctx, predIndex);
			}
			// This line is reached only for a rule index with no case, so a rule without a
			// predicate is never blocked.
			return true;
		}
		/// <summary>
		/// Predicate indexes, like action indexes, run across the whole lexer, from 0 to 43. Each
		/// helper recognises exactly one index and returns true for any other, which leaves its
		/// rule unrestricted rather than rejecting it.
		/// </summary>
		private bool OPTION_V30_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 0:
				{
				// The token can be produced only while isOptionSection() is true. Otherwise the
				// lexer has to match the same text with some other rule or fail to match it.
				return isOptionSection()
				    ;
				}
			}
			// A predIndex that does not equal this case label gets true. A mismatch between the
			// index Sempred passes and the label therefore silently lifts the restriction instead
			// of raising an error.
			return true;
		}
		private bool OPTION_V45_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 1:
				{
				return isOptionSection()
				    ;
				}
			}
			return true;
		}
		private bool OPTION_V_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 2:
				{
				return isOptionSection()
				    ;
				}
			}
			return true;
		}
		private bool OPTION_FD_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 3:
				{
				return isOptionSection()
				    ;
				}
			}
			return true;
		}
		private bool OPTION_PW_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 4:
				{
				return isOptionSection()
				    ;
				}
			}
			return true;
		}
		private bool OPTION_PS_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 5:
				{
				return isOptionSection()
				    ;
				}
			}
			return true;
		}
		private bool OPTION_FREQ_38_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 6:
				{
				return isOptionSection()
				    ;
				}
			}
			return true;
		}
		private bool OPTION_FREQ_55_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 7:
				{
				return isOptionSection()
				    ;
				}
			}
			return true;
		}
		private bool OPTION_FREQ_125_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 8:
				{
				return isOptionSection()
				    ;
				}
			}
			return true;
		}
		private bool OPTION_OHM_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 9:
				{
				return isOptionSection()
				    ;
				}
			}
			return true;
		}
		private bool OPTION_BPS_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 10:
				{
				return isOptionSection()
				    ;
				}
			}
			return true;
		}
		private bool OPTION_SIZE_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 11:
				{
				return isOptionSection()
				    ;
				}
			}
			return true;
		}
		private bool OPTION_KEY_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 12:
				{
				return isOptionSection()
				    ;
				}
			}
			return true;
		}
		private bool OPTION_RAW_KEY_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 13:
				{
				return isOptionSection()
				    ;
				}
			}
			return true;
		}
		/// <summary>
		/// Indexes 14 to 17 belong to the four IOPIN_ rules, which all use the same
		/// isIoPinSection() check.
		/// </summary>
		private bool IOPIN_IO_OD_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 14:
				{
				return isIoPinSection()
				    ;
				}
			}
			return true;
		}
		private bool IOPIN_IO_P_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 15:
				{
				return isIoPinSection()
				    ;
				}
			}
			return true;
		}
		private bool IOPIN_ID_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 16:
				{
				return isIoPinSection()
				    ;
				}
			}
			return true;
		}
		private bool IOPIN_ID2_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 17:
				{
				return isIoPinSection()
				    ;
				}
			}
			return true;
		}
		private bool C_RAW_TEXT_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 18:
				{
				// Raw C text is considered only while isCCodeSection() holds, so in other sections
				// C_RAW_TEXT does not compete with the ordinary token rules.
				return isCCodeSection()
				    ;
				}
			}
			return true;
		}
		private bool ASM_LBRACE_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 19:
				{
				return isAsmSection()
				    ;
				}
			}
			return true;
		}
		/// <summary>
		/// PIN_NO_DOT does not carry the OPTION_ prefix, but it uses the same isOptionSection()
		/// check as the OPTION_ rules.
		/// </summary>
		private bool PIN_NO_DOT_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 20:
				{
				return isOptionSection()
				    ;
				}
			}
			return true;
		}
		/// <summary>
		/// TIME_SEC depends on isPathSection(), while SIZE below depends on isRecordSection().
		/// </summary>
		private bool TIME_SEC_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 21:
				{
				return isPathSection()
				    ;
				}
			}
			return true;
		}
		private bool SIZE_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 22:
				{
				return isRecordSection()
				    ;
				}
			}
			return true;
		}
		private bool PERCENT_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 23:
				{
				// Example: if isOptionSection() returns true, || short-circuits, isPathSection()
				// is not called, and the result is true. PERCENT is ruled out only when both
				// checks return false.
				return isOptionSection() || isPathSection()
				    ;
				}
			}
			return true;
		}
		/// <summary>
		/// FILENAME_LINE uses isFileNameSection(), a different check from the isFileSection() used
		/// by FILE_EQU further down.
		/// </summary>
		private bool FILENAME_LINE_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 24:
				{
				return isFileNameSection()
				    ;
				}
			}
			return true;
		}
		/// <summary>
		/// GND, VDD and IO_ID (predicate indexes 25 to 27) share isIoSection(). These words can
		/// become their own tokens only while that check holds.
		/// </summary>
		private bool GND_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 25:
				{
				return isIoSection()
				    ;
				}
			}
			return true;
		}
		private bool VDD_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 26:
				{
				return isIoSection()
				    ;
				}
			}
			return true;
		}
		private bool IO_ID_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 27:
				{
				return isIoSection()
				    ;
				}
			}
			return true;
		}
		private bool RECORD_ID_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 28:
				{
				return isRecordSection()
				    ;
				}
			}
			return true;
		}
		private bool IR_PATH_NAME_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 29:
				{
				return isIrReceiveSection()
				    ;
				}
			}
			return true;
		}
		/// <summary>
		/// SWITCH, FOR, IF, ELSE, STEP, IN, DO and WHILE (indexes 30 to 37) all require
		/// isPathSection(). Whenever that check is false, these keyword rules are out of the
		/// running and the same letters are left to other rules.
		/// </summary>
		private bool SWITCH_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 30:
				{
				return isPathSection()
				    ;
				}
			}
			return true;
		}
		private bool FOR_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 31:
				{
				return isPathSection()
				    ;
				}
			}
			return true;
		}
		private bool IF_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 32:
				{
				return isPathSection()
				    ;
				}
			}
			return true;
		}
		private bool ELSE_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 33:
				{
				return isPathSection()
				    ;
				}
			}
			return true;
		}
		private bool STEP_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 34:
				{
				return isPathSection()
				    ;
				}
			}
			return true;
		}
		private bool IN_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 35:
				{
				return isPathSection()
				    ;
				}
			}
			return true;
		}
		private bool DO_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 36:
				{
				return isPathSection()
				    ;
				}
			}
			return true;
		}
		private bool WHILE_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 37:
				{
				return isPathSection()
				    ;
				}
			}
			return true;
		}
		private bool PATH_NOTE_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 38:
				{
				return isPathSection()
				    ;
				}
			}
			return true;
		}
		/// <summary>
		/// PATH_NOTE and PATH_ID complete the group of rules tied to isPathSection(), at indexes 38
		/// and 39.
		/// </summary>
		private bool PATH_ID_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 39:
				{
				return isPathSection()
				    ;
				}
			}
			return true;
		}
		/// <summary>
		/// STATE_COLON uses isStateSection(). The input and output state headers, including their
		/// EXP0 to EXP3 forms, leave only INPUT_STATE_SECTION or OUTPUT_STATE_SECTION in
		/// currentSection.
		/// </summary>
		private bool STATE_COLON_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 40:
				{
				return isStateSection()
				    ;
				}
			}
			return true;
		}
		/// <summary>
		/// FILE_EQU, VR_EQU and LEDSTR_EQU (indexes 41 to 43) are each tied to a different section
		/// check, so each is accepted only under its own check.
		/// </summary>
		private bool FILE_EQU_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 41:
				{
				return isFileSection()
				    ;
				}
			}
			return true;
		}
		private bool VR_EQU_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 42:
				{
				return isVrSection()
				    ;
				}
			}
			return true;
		}
		/// <summary>
		/// This is the last predicate index, 43. A new predicate would be numbered 44 and need both
		/// a case in Sempred and a helper of this shape.
		/// </summary>
		private bool LEDSTR_EQU_sempred(RuleContext _localctx, int predIndex) {
			switch (predIndex) {
			case 43:
				{
				return isLedStripSection()
				    ;
				}
			}
			return true;
		}
	}
}
