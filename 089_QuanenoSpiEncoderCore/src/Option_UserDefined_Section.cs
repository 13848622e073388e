/*
 * Supplies the user-defined base with its factory, creating a UserDefined_Section tied to this
 * option's Items, chip series and rule table.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class Option_UserDefined_Section : Option_Abstract_UserDefined_Section<UserDefined_Section>
    {
        public Option_UserDefined_Section(ChipSeries series, ItemType type, RulesTable ruleModel, bool enabled = true) : base(series, type, ruleModel, enabled)
        {
        }

        protected override Abstract_UserDefined_Section<UserDefined_Section> GenerateUserDefinedSection()
        {
            return new UserDefined_Section(Items, ChipSeries, RuleTable);
        }
    }
}
