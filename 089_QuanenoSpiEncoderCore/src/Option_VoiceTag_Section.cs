/*
 * Gives the virtual user-defined base its factory: each new VoiceTag_Section is tied to this
 * option's Items, chip series and rule table, with originalIndex 0.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class Option_VoiceTag_Section : Option_Abstract_VirtualUserDefine_Section<VoiceTag_Section>
    {
        public Option_VoiceTag_Section(ChipSeries series, ItemType type, RulesTable ruleModel, bool enabled = true) : base(series, type, ruleModel, enabled)
        {
        }

        protected override Abstract_VirtualUserDefined_Section<VoiceTag_Section> GenerateVirtualUserDefineSection()
        {
            return new VoiceTag_Section(Items, ChipSeries, RuleTable, 0);
        }
    }
}
