/*
 * Collects the four NY6 chip settings as plain list rule options, each created enabled with an NY6
 * default. ChangeRuleTable moves all four onto a new rule table only when that table is an NY6
 * table.
 */
using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class NY6InformationOption : BaseOption<ItemType>, IOption
    {
        public ListRuleOption<VoiceOutputTypes> VoiceOutput { get; }
        public ListRuleOption<ChModeTypes> ChMode { get; }
        public ListRuleOption<VolumeTypes> Volume { get; }
        public ListRuleOption<PWMTypes> PWM { get; }

        /// <summary>
        /// Unlike the NX1 group, every NY6 option starts enabled.
        /// </summary>
        public NY6InformationOption(Quaneno.SpiEncoder.Core.Rules.RulesTable ruleTable) : base(ItemType.Option, true)
        {
            VoiceOutput = new ListRuleOption<VoiceOutputTypes>(VoiceOutputTypes.PWM_DAC, true, ChipSeries.NY6, ItemType.DemoVoiceOutput, ruleTable);
            ChMode = new ListRuleOption<ChModeTypes>(ChModeTypes.ChMode2, true, ChipSeries.NY6, ItemType.DemoChMode, ruleTable);
            Volume = new ListRuleOption<VolumeTypes>(VolumeTypes.Volume15, true, ChipSeries.NY6, ItemType.DemoVolume, ruleTable);
            PWM = new ListRuleOption<PWMTypes>(PWMTypes.Frame8, true, ChipSeries.NY6, ItemType.DemoPWM, ruleTable);
        }

        public void ChangeRuleTable(Quaneno.SpiEncoder.Core.Rules.RulesTable ruleTable)
        {
            // A null table or a table of another type fails the test, and no option changes.
            if (ruleTable is RuleTable_NY6)
            {
                VoiceOutput.ChangeRuleTable(ruleTable);
                ChMode.ChangeRuleTable(ruleTable);
                Volume.ChangeRuleTable(ruleTable);
                PWM.ChangeRuleTable(ruleTable);
            }
        }
    }
}
