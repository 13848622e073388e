using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Groups the VALRATRA chip options; output and gain are chip-series options keyed to the VALRATRA
    /// initial body.
    /// </summary>
    public class NY7InformationOption : BaseOption<ItemType>,IOption
    {
        public ListRuleOption_ChipSeries<VoiceOutputTypes> VoiceOutput { get; }
        public ListRuleOption_ChipSeries<PercentageTypes> PpGain { get; }
        public ListRuleOption<ChModeTypes> ChMode { get; }
        public ListRuleOption<VolumeTypes> Volume { get; }
        public ListRuleOption<PWMTypes> PWM { get; }

        public NY7InformationOption(Quaneno.SpiEncoder.Core.Rules.RulesTable ruleTable) : base(ItemType.Option, true)
        {
            VoiceOutput = new ListRuleOption_ChipSeries<VoiceOutputTypes>(VoiceOutputTypes.Push_Pull, true, ItemType.DemoVoiceOutput, ChipSeries.VALRATRA, OptionFactory.GetInitializeICBody(ChipSeries.VALRATRA), ruleTable);
            PpGain = new ListRuleOption_ChipSeries<PercentageTypes>(PercentageTypes.Percentage83, true, ItemType.DemoPpGain, ChipSeries.VALRATRA, OptionFactory.GetInitializeICBody(ChipSeries.VALRATRA), ruleTable);
            ChMode = new ListRuleOption<ChModeTypes>(ChModeTypes.ChMode2, true, ChipSeries.VALRATRA, ItemType.DemoChMode, ruleTable);
            Volume = new ListRuleOption<VolumeTypes>(VolumeTypes.Volume15, true, ChipSeries.VALRATRA, ItemType.DemoVolume, ruleTable);
            // PWM is the only VALRATRA option that starts disabled.
            PWM = new ListRuleOption<PWMTypes>(PWMTypes.Frame8, false, ChipSeries.VALRATRA, ItemType.DemoPWM, ruleTable);
        }

        /// <summary>
        /// Only a VALRATRA rule table is applied; any other table is ignored and no option is changed.
        /// </summary>
        public void ChangeRuleTable(Quaneno.SpiEncoder.Core.Rules.RulesTable ruleTable)
        {
            if (ruleTable is RuleTable_VALRATRA)
            {
                VoiceOutput.ChangeRuleTable(ruleTable);
                PpGain.ChangeRuleTable(ruleTable);
                ChMode.ChangeRuleTable(ruleTable);
                Volume.ChangeRuleTable(ruleTable);
                PWM.ChangeRuleTable(ruleTable);
            }
        }
    }
}
