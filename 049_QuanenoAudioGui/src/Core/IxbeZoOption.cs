/*
 * Option node whose value is ItemType.Option, enabled and labelled from that value; it holds no
 * child options, so ChangeRuleTable has nothing to update.
 */
using Quaneno.Audio.Gui.Rules;
using Quaneno.Core;


namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// NY5New形式のオプションを表す. ※このフォルダ内に移動。
    /// </summary>
    public class IxbeZoOption : BaseOption<ItemType>, IOption
    {
        public IxbeZoOption(Section section, RulesTable ruleTable) : base(ItemType.Option, true)
        {
        }


        // ルールのテーブルを入れ替えて, ルールの動作を変更する
        public void ChangeRuleTable(RulesTable ruleTable)
        {
        }
    }
}
