/*
 * Holds the single NY4 demo setting, PWM, which defaults to Normal and is bound to the given rules
 * table.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Core;


namespace Quaneno.VoiceEncoder.Core
{
    public class NY4InformationOption : BaseOption<ItemType>, IOption
    {
        public ListRuleOption<PWMTypes> PWM { get; }
        

        public NY4InformationOption(Rules.RulesTable ruleTable) : base(ItemType.Option, true)
        {
            PWM = new ListRuleOption<PWMTypes>(PWMTypes.Normal, true, ChipSeries.NY4, ItemType.DemoPWM, ruleTable);
        }

        // 當更新ICBody時細項規則列表也要同步更新
        public void ChangeRuleTable(Rules.RulesTable ruleTable)
        {
            // Only an NY4 table is passed on; any other table leaves PWM's rules as they are.
            if (ruleTable is Rules.RuleTable_NY4)
            {
                PWM.ChangeRuleTable(ruleTable);
            }
        }
    }
}
