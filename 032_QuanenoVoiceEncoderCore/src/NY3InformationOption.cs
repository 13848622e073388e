/*
 * Holds no NY3 demo settings: the constructor ignores the rules table and ChangeRuleTable does
 * nothing for any table.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;


namespace Quaneno.VoiceEncoder.Core
{
    // 中立晶片不給選項 全部轉換
    public class NY3InformationOption : BaseOption<ItemType>, IOption
    {
        public NY3InformationOption(Rules.RulesTable ruleTable) : base(ItemType.Option, true) { }

        // 當更新ICBody時細項規則列表也要同步更新
        public void ChangeRuleTable(Rules.RulesTable ruleTable) { }
    }
}
