/*
 * Holds no demo settings: the constructor ignores the rules table and ChangeRuleTable does
 * nothing, whatever table is passed.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;


namespace Quaneno.VoiceEncoder.Core
{
    public class NullInformationOption : BaseOption<ItemType>, IOption
    {
        public NullInformationOption(Rules.RulesTable ruleTable) : base(ItemType.Option, true)
        {

        }

        // 當更新ICBody時細項規則列表也要同步更新
        public void ChangeRuleTable(Rules.RulesTable ruleTable) { }
    }
}
