/*
 * Placeholder option fixed to ItemType.Option and enabled; it ignores the rule table, including in
 * ChangeRuleTable.
 */
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class NullInformationOption : BaseOption<ItemType>, IOption
    {
        public NullInformationOption(RulesTable ruleTable) : base(ItemType.Option, true)
        {
        }

        public void ChangeRuleTable(RulesTable ruleTable)
        {
        }
    }
}
