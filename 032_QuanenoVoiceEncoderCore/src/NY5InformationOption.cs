/*
 * Holds the NY5 demo settings: two boolean flags, PCT and AD5, and list-based PWM and volume
 * choices. All four are bound to one rules table and are refreshed together by ChangeRuleTable
 * when an NY5 table arrives.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Core;


namespace Quaneno.VoiceEncoder.Core
{
    public class NY5InformationOption : BaseOption<ItemType>, IOption
    {
        public RuleOption<bool> PCT { get; }
        public RuleOption<bool> AD5 { get; }

        public ListRuleOption<PWMTypes> PWM { get; }
        public ListRuleOption<VolumeTypes> Volume { get; }


        public NY5InformationOption(Rules.RulesTable ruleTable) : base(ItemType.Option, true)
        {
            // The two flags are plain RuleOption values, not list options, and both start false
            // with false as their second argument.
            PCT = new RuleOption<bool>(false, false, ItemType.Info_PCT, ruleTable);
            AD5 = new RuleOption<bool>(false, false, ItemType.Info_AD5, ruleTable);
            PWM = new ListRuleOption<PWMTypes>(PWMTypes.Normal, true, ChipSeries.NY5, ItemType.DemoPWM, ruleTable);
            Volume = new ListRuleOption<VolumeTypes>(VolumeTypes.Volume15, true, ChipSeries.NY5, ItemType.DemoVolume, ruleTable);
        }

        // 當更新ICBody時細項規則列表也要同步更新
        public void ChangeRuleTable(Rules.RulesTable ruleTable)
        {
            // Other tables are ignored.
            if (ruleTable is Rules.RuleTable_NY5)
            {
                PCT.ChangeRuleTable(ruleTable);
                AD5.ChangeRuleTable(ruleTable);
                PWM.ChangeRuleTable(ruleTable);
                Volume.ChangeRuleTable(ruleTable);
            }
        }
    }
}
