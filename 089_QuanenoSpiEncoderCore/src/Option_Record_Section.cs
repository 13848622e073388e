/*
 * Gives the virtual user-defined base its factory, which builds a Record_Section bound to this
 * option's Items, chip series and rule table.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class Option_Record_Section : Option_Abstract_VirtualUserDefine_Section<Record_Section>
    {
        public Option_Record_Section(ChipSeries series, ItemType type, RulesTable ruleModel, bool enabled = true) : base(series, type, ruleModel, enabled)
        {
        }

        protected override Abstract_VirtualUserDefined_Section<Record_Section> GenerateVirtualUserDefineSection()
        {
            return new Record_Section(Items, ChipSeries, RuleTable);
        }
    }
}
