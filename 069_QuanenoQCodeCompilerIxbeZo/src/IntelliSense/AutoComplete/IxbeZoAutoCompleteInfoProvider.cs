/*
 * Supplies auto-completion keywords for the IxbeZo target, one list per source section. The
 * overridden base-class hook dispatches on the section. The OPTION list is computed from the
 * OptionId enum by reflection and filtered against the target mask ROM, while the IO and PATH
 * lists are fixed arrays of reserved words turned into text with QcText. Each item carries only
 * its Text.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Compiler.Options;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.IntelliSense.AutoComplete
{
    class IxbeZoAutoCompleteInfoProvider : AutoCompleteInfoProviderBase
    {
        /// <summary>
        /// Target mask ROM; it is consulted only by collectOption, to drop options the chip does
        /// not support.
        /// </summary>
        private IMaskRom targetBody;

        public IxbeZoAutoCompleteInfoProvider(IMaskRom body)
        {
            targetBody = body;
        }

        /// <summary>
        /// The switch gives dedicated lists to OPTION, IO and PATH only.
        /// </summary>
        protected override IEnumerable<AutoCompleteItem> GetAvailableItemBySection(SectionId sectionId)
        {
            switch (sectionId)
            {
                case Quaneno.QCode.SectionId.OPTION:
                    return collectOption();
                case Quaneno.QCode.SectionId.IO:
                    return collectIo();
                case Quaneno.QCode.SectionId.PATH:
                    return collectPath();
                // Any other section yields an empty array, not null, so callers can enumerate the
                // result without a check.
                default:
                    return new AutoCompleteItem[0];
            }
        }

        /// <summary>
        /// Walks every OptionId value in the order Enum.GetValues returns them, sorted by
        /// underlying value, and keeps only those that pass four filters in turn.
        /// </summary>
        private IEnumerable<AutoCompleteItem> collectOption()
        {
            var temp = new List<string>();

            foreach (var enm in Enum.GetValues(typeof(OptionId)).OfType<OptionId>())
            {
                // COMMENT is dropped before its attribute is read, so it never appears among the
                // suggestions however it is annotated.
                if (OptionId.COMMENT.Equals(enm))
                {
                    continue;
                }

                // Reads the OptionAttribute from the enum field named after this value; values
                // without one are skipped below, not treated as errors.
                var attr = enm.GetType().GetMember(enm.ToString()).First().GetCustomAttributes(false).OfType<OptionAttribute>().FirstOrDefault();

                if (attr == null)
                {
                    continue;
                }

                // Options whose attribute names another section are left out, so each option is
                // offered only in the section it is declared for.
                if (attr.Section != SectionId.OPTION)
                {
                    continue;
                }

                // The target chip must support the option, so two mask ROMs can yield different
                // lists from the same enum.
                if (!enm.Supports(targetBody))
                {
                    continue;
                }

                temp.Add(enm.QcText());
            }

            // The texts are gathered eagerly, but the AutoCompleteItem objects are created lazily,
            // so each enumeration of the result builds new item instances.
            return temp.Select(txt => new AutoCompleteItem { Text = txt });
        }

        /// <summary>
        /// Returns the fixed IO-section keywords in the array order written below; nothing here
        /// checks the target chip, so every item is offered for any mask ROM.
        /// </summary>
        private IEnumerable<AutoCompleteItem> collectIo()
        {
            return new[] {
                ReservedWordId.PIO,
                ReservedWordId.LVD,
                ReservedWordId.PWM,
                ReservedWordId.RFC,
                ReservedWordId.SENTENCE,
                ReservedWordId.KEYBOARD,
                ReservedWordId.MATRIXKEY,
                ReservedWordId.RX,
                ReservedWordId.UART,
                ReservedWordId.I2C,
                ReservedWordId.SPI,
                ReservedWordId.ADC,
                ReservedWordId.CUE,
                ReservedWordId.IO_PIN,
                ReservedWordId.IR,
                ReservedWordId.DIRECTKEY,
                ReservedWordId.PWM_MARK,
                ReservedWordId.IO_EXPANDER,
                ReservedWordId.SEG,
                ReservedWordId.QIO,
                ReservedWordId.QIO_CUSTOM,
                ReservedWordId.QIO_MSG,
                ReservedWordId.UPTP_IN,
                ReservedWordId.UPTP_OUT
            }.Select(id => new AutoCompleteItem { Text = id.QcText() });
        }

        /// <summary>
        /// Returns the fixed PATH-section keywords in array order, again without consulting the
        /// mask ROM; SENTENCE and KEYBOARD appear in both this list and the IO list, so they are
        /// suggested in either section.
        /// </summary>
        private IEnumerable<AutoCompleteItem> collectPath()
        {
            return new[]
            {
                ReservedWordId.COMMENT,
                ReservedWordId.LONG_COMMENT,
                ReservedWordId.VOICE,
                ReservedWordId.VOICES,
                ReservedWordId.SYMBOL,
                ReservedWordId.SYMBOLS,
                ReservedWordId.SPLIT_VOICE,
                ReservedWordId.LINEARIZE,
                ReservedWordId.DIM_KEY2MELODY,
                ReservedWordId.DIM_KEY2ACTION,
                ReservedWordId.DIM_INPUT_STATE,
                ReservedWordId.DIMV2K,
                ReservedWordId.CONSTF,
                ReservedWordId.DIMIS,
                ReservedWordId.DIMQF,
                ReservedWordId.DIMQFEND,
                ReservedWordId.INCKS,
                ReservedWordId.INCKI,
                ReservedWordId.INCKL,
                ReservedWordId.INCTR,
                ReservedWordId.INCTRI,
                ReservedWordId.INCTRL,
                ReservedWordId.INCML,
                ReservedWordId.INCMI,
                ReservedWordId.INCMS,
                ReservedWordId.INCACTION,
                ReservedWordId.MACRO,
                ReservedWordId.FUNCTION,
                ReservedWordId.SUBROUTINE,
                ReservedWordId.SUBROUTINE_TCALL,
                ReservedWordId.MODULE1,
                ReservedWordId.MODULE2,
                ReservedWordId.MODULE3,
                ReservedWordId.MODULE5,
                ReservedWordId.MODULE4,
                ReservedWordId.MODULE6,
                ReservedWordId.PACKAGE,
                ReservedWordId.PACKAGE_MELODY,
                ReservedWordId.PACKAGE_SENTENCE,
                ReservedWordId.PACKAGE_ACTION,
                ReservedWordId.PACKAGE_ACTIONMARK,
                ReservedWordId.PACKAGE_VOICE,
                ReservedWordId.PACKAGE_TABLE,
                ReservedWordId.PACKAGE_END,
                ReservedWordId.REENTRANCE_PACKAGE_MELODY,
                ReservedWordId.REENTRANCE_PACKAGE_SENTENCE,
                ReservedWordId.REENTRANCE_PACKAGE_ACTION,
                ReservedWordId.PACKAGE_SENTENCE_EX,
                ReservedWordId.REENTRANCE_PACKAGE_VOICE,
                ReservedWordId.REENTRANCE_PACKAGE,
                ReservedWordId.REENTRANCE_PACKAGE_END,
                ReservedWordId.MIXEDPATH,
                ReservedWordId.MIXEDPATHTOTAL,
                ReservedWordId.MIXEDPATHSIZE,
                ReservedWordId.MIXEDPATHOVERLAYKEY,
                ReservedWordId.MIXEDPATHOVERLAY,
                ReservedWordId.MIXEDPATHACTION,
                ReservedWordId.MIXEDPATHMELODY,
                ReservedWordId.MIXEDPATHMELODY_RECALL,
                ReservedWordId.MIXEDPATHMARL_MELODY,
                ReservedWordId.MIXEDPATHVOICE,
                ReservedWordId.MIXEDPATHBLK,
                ReservedWordId.MIXEDPATH_COMMENT,
                ReservedWordId.MIXEDPATHINCMUX,
                ReservedWordId.MIXEDPATHINCMUXI,
                ReservedWordId.MIXEDPATHINCMUXS,
                ReservedWordId.MIXEDPATH_LBL,
                ReservedWordId.MIXEDPATH_JMPTO,
                ReservedWordId.MIXEDPATH_CALL,
                ReservedWordId.MIXEDPATH_SYMBOL,
                ReservedWordId.MIXEDPATH_END,
                ReservedWordId.DATA8,
                ReservedWordId.DATA16,
                ReservedWordId.TABLE,
                ReservedWordId.TABLE_ENDOFTABLE,
                ReservedWordId.TABLE_MIRROR,
                ReservedWordId.LABEL,
                ReservedWordId.SUBROUTINE_END,
                ReservedWordId.MACRO_END,
                ReservedWordId.ACTION,
                ReservedWordId.ACTIONMARK,
                ReservedWordId.MELODY,
                ReservedWordId.MELODY_RECALL,
                ReservedWordId.MARL_MELODY,
                ReservedWordId.SENTENCE,
                ReservedWordId.SENTENCE_EX,
                ReservedWordId.BREAK,
                ReservedWordId.KEYBOARD,
                ReservedWordId.REPEAT,
                ReservedWordId.REPEAT_N,
                ReservedWordId.REPEAT_R,
                ReservedWordId.END_REPEAT,
                ReservedWordId.END_REPEAT_AT,
                ReservedWordId.END_REPEAT_IF,
                ReservedWordId.IO_SEND,
                ReservedWordId.IO_RECV,
                ReservedWordId.IO_I2C,
                ReservedWordId.IO_SPI,
                ReservedWordId.IO_PIN_SHADOW_REGISTER_LOAD,
                ReservedWordId.INPUT_STATE,
                ReservedWordId.DIRECTKEY_INJECT,
                ReservedWordId.DIRECTKEY_INJECT_IF,
                ReservedWordId.QIO_WAITING,
                ReservedWordId.QIO_WAIT,
                ReservedWordId.JUMPTO,
                ReservedWordId.JUMP,
                ReservedWordId.SUBROUTINE_CALL,
                ReservedWordId.FUNCTION_CALL,
                ReservedWordId.RETURN,
                ReservedWordId.THROW,
                ReservedWordId.IO_PIN_CHANGE,
            }.Select(id => new AutoCompleteItem { Text = id.QcText() });
        }
    }
}
