/*
 * Option node with two section-bound boolean rule options, PCT and AD5, both starting false and
 * enabled. ChangeRuleTable forwards the new rule table to both, and their rules receive this
 * section on every change.
 */
using Quaneno.Audio.Gui.Rules;
using Quaneno.Core;


namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// NY5形式のオプションを表す. ※このフォルダ内に移動。
    /// </summary>
    public class NY5Option : BaseOption<ItemType>, IOption
    {
        public RuleOption_Section<bool> PCT { get; }
        public RuleOption_Section<bool> AD5 { get; }


        public NY5Option(Section section, RulesTable ruleTable) : base(ItemType.Option, true)
        {
            PCT = new RuleOption_Section<bool>(false, true, ItemType.PCT, section, ruleTable);
            AD5 = new RuleOption_Section<bool>(false, true, ItemType.AD5, section, ruleTable);
        }


        // ルールのテーブルを入れ替えて, ルールの動作を変更する
        public void ChangeRuleTable(RulesTable ruleTable)
        {
            PCT.ChangeRuleTable(ruleTable);
            AD5.ChangeRuleTable(ruleTable);
        }
    }
}
