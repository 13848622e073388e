using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Core;


using static Quaneno.VoiceEncoder.Core.Factory.OptionFactory;

namespace Quaneno.VoiceEncoder.Core
{
    /// <summary>
    /// VALRATRA demo settings. Voice output and push-pull gain depend on the initial VALRATRA body.
    /// </summary>
    public class NY7InformationOption : BaseOption<ItemType>, IOption
    {
        public ListRuleOption_ChipSeries<VoiceOutputTypes> VoiceOutput { get; }
        public ListRuleOption_ChipSeries<PercentageTypes> PpGain { get; }
        public ListRuleOption<ChModeTypes> ChMode { get; }
        public ListRuleOption<VolumeTypes> Volume { get; }
        public ListRuleOption<PWMTypes> PWM { get; }


        public NY7InformationOption(Rules.RulesTable ruleTable) : base(ItemType.Option, true)
        {
            // The body comes from GetInitializeICBody for VALRATRA, not from a fixed default name as in
            // NX1.
            VoiceOutput = new ListRuleOption_ChipSeries<VoiceOutputTypes>(VoiceOutputTypes.Push_Pull, true, ItemType.DemoVoiceOutput, ChipSeries.VALRATRA, ChipSeries.VALRATRA.GetInitializeICBody(), ruleTable);
            PpGain = new ListRuleOption_ChipSeries<PercentageTypes>(PercentageTypes.Percentage83, true, ItemType.DemoPpGain, ChipSeries.VALRATRA, ChipSeries.VALRATRA.GetInitializeICBody(), ruleTable);
            ChMode = new ListRuleOption<ChModeTypes>(ChModeTypes.ChMode2, true, ChipSeries.VALRATRA, ItemType.DemoChMode, ruleTable);
            Volume = new ListRuleOption<VolumeTypes>(VolumeTypes.Volume15, true, ChipSeries.VALRATRA, ItemType.DemoVolume, ruleTable);
            // PWM passes false as the second argument, unlike the other VALRATRA settings.
            PWM = new ListRuleOption<PWMTypes>(PWMTypes.Normal, false, ChipSeries.VALRATRA, ItemType.DemoPWM, ruleTable);
        }

        // 當更新ICBody時細項規則列表也要同步更新
        public void ChangeRuleTable(Rules.RulesTable ruleTable)
        {
            // Only an VALRATRA table is applied. Any other table leaves all five settings unchanged.
            if (ruleTable is Rules.RuleTable_VALRATRA)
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
