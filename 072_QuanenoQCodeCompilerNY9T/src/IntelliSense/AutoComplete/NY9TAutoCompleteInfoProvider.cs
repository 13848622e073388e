/*
 * Supplies autocomplete entries for the NY9T target, by section. OPTION entries come from OptionId
 * members whose OptionAttribute puts them in the OPTION section and that the target body supports.
 * IO and PATH entries are fixed reserved-word lists that do not depend on the body. Entry text
 * always comes from QcText, and any other section yields no entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Options;

namespace Quaneno.QCode.Compiler.NY9T.IntelliSense.AutoComplete
{
    internal class NY9TAutoCompleteInfoProvider : AutoCompleteInfoProviderBase
    {
        /// <summary>
        /// Read only by collectOption, to filter options the body supports.
        /// </summary>
        private IMaskRom targetBody;

        public NY9TAutoCompleteInfoProvider(IMaskRom body)
        {
            this.targetBody = body;
        }

        protected override IEnumerable<AutoCompleteItem> GetAvailableItemBySection(SectionId sectionId)
        {
            switch (sectionId)
            {
                case SectionId.OPTION:
                    return collectOption();
                case SectionId.IO:
                    return collectIo();
                case SectionId.PATH:
                    return collectPath();
                default:
                    return new AutoCompleteItem[0];
            }
        }

        private IEnumerable<AutoCompleteItem> collectOption()
        {
            var r = new List<String>();
            foreach (OptionId id in Enum.GetValues(typeof(OptionId))
                                        .OfType<OptionId>())
            {
                // Skips the enum's zero value, which is what new OptionId() produces.
                if (new OptionId().Equals(id)) { continue; }
                // Reads the OptionAttribute declared on the enum member through reflection;
                // members without one are skipped.
                var attr = id.GetType().GetMember(id.ToString()).First().GetCustomAttributes(false)
                                    .OfType<OptionAttribute>().FirstOrDefault();
                if (attr != null && attr.Section == SectionId.OPTION)
                {
                    // Example: a member whose attribute says OPTION but whose Supports returns
                    // false for this body is left out.
                    if (id.Supports(this.targetBody)) { r.Add(id.QcText()); }
                }
            }
            // The list is complete before Select runs, so the lazy projection only wraps strings
            // already chosen.
            return r.Select(txt => new AutoCompleteItem() { Text = txt });
        }

        private IEnumerable<AutoCompleteItem> collectIo()
        {
            // A fixed list whose item order follows the array; it is not filtered by target body.
            // Entries are enum values, including the one written as a cast number, and their text
            // comes from QcText when the result is enumerated.
            return new[]
            {
                ReservedWordId.REDUNDANCE_FREQUENCY,
                ReservedWordId.INVERT_OUTPUT,
                ReservedWordId.FORBID_NON_INITIALIZED_QUTPUT,
                ReservedWordId.PULLHIGH_RESISTOR,
                ReservedWordId.PD_KEY_INTERVAL_TIME,
                ReservedWordId.PD_KEY_FURTHER_TIME,
                ReservedWordId.INPUT_INVERT,
                ReservedWordId.UNOBSERVE_RELEAVE,
                ReservedWordId.CHATTER_TYPE,
                ReservedWordId.EXTERNAL_INPUT,
                ReservedWordId.PRESENTATION,
                ReservedWordId.INITIALIZE_HIGH_LEVEL,
                ReservedWordId.BD_INITIALIZE_LOCK,
                ReservedWordId.INITIALIZE_LOW_LEVEL,
                ReservedWordId.BZ_INITIALIZE_LOCK,
                ReservedWordId.FORBID_RESET,
                ReservedWordId.BUZZER_MODE,
                ReservedWordId.POLARITY,
                ReservedWordId.REMOCON_MODE,
                ReservedWordId.LCD_CONTRAST,
                ReservedWordId.LCD_ADJUST_V4,
                ReservedWordId.LCD_ACCELERATE,
                ReservedWordId.LCD_BIAS,
                ReservedWordId.LCD_DEVIATION,
                ReservedWordId.PERFORMANCE_TYPE_WITH_AB,
                ReservedWordId.TC_MODE,
                ReservedWordId.BACKLIGHT_TYPE_B_OUTPUT_PORT,
                ReservedWordId.ADC_MODE,
                ReservedWordId.OSTMODE,
                ReservedWordId.SPISMODE,
                ReservedWordId.RSTREQ,
                ReservedWordId.PWM_OUTPUT,
                (ReservedWordId)75,
                ReservedWordId.RSTREQ,
                ReservedWordId.PWM_OUTPUT,
                ReservedWordId.PWM_FREQUENCY,
                ReservedWordId.PWM_PRESCALER,
                ReservedWordId.PWM_DUTY,
            }.Select(id => new AutoCompleteItem { Text = id.QcText() });
        }

        private IEnumerable<AutoCompleteItem> collectPath()
        {
            // The PATH words are written as enum values cast from integers. Items come out in
            // array order, unfiltered by body.
            return new[] {
                (ReservedWordId)263, (ReservedWordId)266, (ReservedWordId)267, (ReservedWordId)268,
                (ReservedWordId)269, (ReservedWordId)270, (ReservedWordId)282, (ReservedWordId)290,
                (ReservedWordId)292, (ReservedWordId)293, (ReservedWordId)309, (ReservedWordId)310,
                (ReservedWordId)354, (ReservedWordId)355, (ReservedWordId)356, (ReservedWordId)357,
                (ReservedWordId)280, (ReservedWordId)396, (ReservedWordId)397, (ReservedWordId)398,
                (ReservedWordId)399, (ReservedWordId)419, (ReservedWordId)420, (ReservedWordId)425,
                (ReservedWordId)426, (ReservedWordId)427, (ReservedWordId)435, (ReservedWordId)436,
                (ReservedWordId)437, (ReservedWordId)453, (ReservedWordId)459, (ReservedWordId)460,
                (ReservedWordId)461, (ReservedWordId)462, (ReservedWordId)514, (ReservedWordId)518,
                (ReservedWordId)525, (ReservedWordId)236, (ReservedWordId)237, (ReservedWordId)573,
                (ReservedWordId)574, (ReservedWordId)575, (ReservedWordId)577, (ReservedWordId)578,
                (ReservedWordId)576, (ReservedWordId)580, (ReservedWordId)581, (ReservedWordId)599,
                (ReservedWordId)602, (ReservedWordId)604, (ReservedWordId)605, (ReservedWordId)603,
                (ReservedWordId)613, (ReservedWordId)615, (ReservedWordId)616, (ReservedWordId)617,
                (ReservedWordId)618, (ReservedWordId)619, (ReservedWordId)638, (ReservedWordId)639,
                (ReservedWordId)644, (ReservedWordId)653
            }.Select(id => new AutoCompleteItem { Text = id.QcText() });
        }
    }
}
