using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Core;


namespace Quaneno.VoiceEncoder.Core
{
    /// <summary>
    /// IxbeZo demo settings are volume and PWM, both bound to the IxbeZo series.
    /// </summary>
    public class IxbeZoInformationOption : BaseOption<ItemType>, IOption
    {
        public ListRuleOption<VolumeTypes> Volume { get; }
        public ListRuleOption<PWMTypes> PWM { get; }

        public IxbeZoInformationOption(Rules.RulesTable ruleTable) : base(ItemType.Option, true)
        {
            Volume = new ListRuleOption<VolumeTypes>(VolumeTypes.Volume15, true, ChipSeries.IxbeZo, ItemType.DemoVolume, ruleTable);
            PWM = new ListRuleOption<PWMTypes>(PWMTypes.Normal, true, ChipSeries.IxbeZo, ItemType.DemoPWM, ruleTable);
        }

        // 當更新ICBody時細項規則列表也要同步更新
        public void ChangeRuleTable(Rules.RulesTable ruleTable)
        {
            // Only an IxbeZo table is applied. Any other table leaves both settings unchanged.
            if (ruleTable is Rules.RuleTable_IxbeZo)
            {
                Volume.ChangeRuleTable(ruleTable);
                PWM.ChangeRuleTable(ruleTable);
            }
        }
    }
}
