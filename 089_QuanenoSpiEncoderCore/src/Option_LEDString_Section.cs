/*
 * Supplies the user-defined section base with its section factory. Each new section is an
 * LEDString_Section bound to this option's Items, chip series and rule table, with
 * LEDStringSectionPath as its path item type.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class Option_LEDString_Section : Option_Abstract_UserDefined_Section<LEDString_Section>
    {
        /// <summary>
        /// Create New ItemType.Section.
        /// </summary>
        /// <param name="series"></param>
        /// <param name="type"></param>
        /// <param name="ruleModel"></param>
        /// <param name="enabled"></param>
        public Option_LEDString_Section(ChipSeries series, ItemType type, RulesTable ruleModel, bool enabled = true) : base(series, type, ruleModel, enabled)
        {
        }

        protected override Abstract_UserDefined_Section<LEDString_Section> GenerateUserDefinedSection()
        {
            return new LEDString_Section(Items, ChipSeries, RuleTable, ItemType.LEDStringSectionPath);
        }
    }
}
