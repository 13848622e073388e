/*
 * Option node with one section-bound list rule option for the frame size, which starts at VF32.
 * ChangeRuleTable forwards the new rule table to that option.
 */
using Quaneno.Audio.Gui.Rules;
using Quaneno.Core;


namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// NY4New形式のオプションを表す. ※このフォルダ内に移動。
    /// </summary>
    public class NY4Option : BaseOption<ItemType>, IOption
    {
        public ListRuleOption_Section<NY4VoiceFrameSize> FrameSize { get; }


        public NY4Option(Section section, RulesTable ruleTable) : base(ItemType.Option, true)
        {
            // The starting value is stored without running rules; later changes are limited to
            // enabled entries in its list.
            FrameSize = new ListRuleOption_Section<NY4VoiceFrameSize>(NY4VoiceFrameSize.VF32, true, ItemType.FrameSize, section, ruleTable);
        }


        // ルールのテーブルを入れ替えて, ルールの動作を変更する
        public void ChangeRuleTable(RulesTable ruleTable)
        {
            FrameSize.ChangeRuleTable(ruleTable);
        }
    }
}
