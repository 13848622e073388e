/*
 * Holds the NY6 demo settings VoiceOutput, ChMode, Volume and PWM. Each is a list option with true
 * as its second argument, bound to the given rules table.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Core;


namespace Quaneno.VoiceEncoder.Core
{
    public class NY6InformationOption : BaseOption<ItemType>, IOption
    {
        public ListRuleOption<VoiceOutputTypes> VoiceOutput { get; }
        public ListRuleOption<ChModeTypes> ChMode { get; }
        public ListRuleOption<VolumeTypes> Volume { get; }
        public ListRuleOption<PWMTypes> PWM { get; }

        public NY6InformationOption(Rules.RulesTable ruleTable) : base(ItemType.Option, true)
        {
            // The NY6 output starts as PWM_DAC, while NX1 and VALRATRA start as Push_Pull.
            VoiceOutput = new ListRuleOption<VoiceOutputTypes>(VoiceOutputTypes.PWM_DAC, true, ChipSeries.NY6, ItemType.DemoVoiceOutput, ruleTable);
            // ChMode starts at ChMode2, Volume at 15 and PWM at Normal.
            ChMode = new ListRuleOption<ChModeTypes>(ChModeTypes.ChMode2, true, ChipSeries.NY6, ItemType.DemoChMode, ruleTable);
            Volume = new ListRuleOption<VolumeTypes>(VolumeTypes.Volume15, true, ChipSeries.NY6, ItemType.DemoVolume, ruleTable);
            PWM = new ListRuleOption<PWMTypes>(PWMTypes.Normal, true, ChipSeries.NY6, ItemType.DemoPWM, ruleTable);
        }


        // 當更新ICBody時細項規則列表也要同步更新
        public void ChangeRuleTable(Rules.RulesTable ruleTable)
        {
            // Only an NY6 table is forwarded, to all four settings; any other table is ignored.
            if (ruleTable is Rules.RuleTable_NY6)
            {
                VoiceOutput.ChangeRuleTable(ruleTable);
                ChMode.ChangeRuleTable(ruleTable);
                Volume.ChangeRuleTable(ruleTable);
                PWM.ChangeRuleTable(ruleTable);
            }
        }
    }
}
