/*
 * Project-level options: a chip selection limited to a list, several boolean rule options, and a
 * MultiChange flag that has no rules. The chosen chip family is remembered so that Initialize can
 * push it through Chip's Value setter and run its rules. ChangeRuleTable records a new family and
 * swaps the rule table of every rule option. LanguageChange refreshes their labels.
 */
using Quaneno.Audio.Gui.Rules;
using Quaneno.Core;


namespace Quaneno.Audio.Gui.Core
{
    // オプション情報. 取り敢えず.
    /// <summary>
    /// プロジェクトファイルの情報を表すクラス. ※このフォルダ内に移動。
    /// </summary>
    public class ProjectInformation
    {
        // チップ
        public ListRuleOption<ChipFamily> Chip { get; }

        // ループ
        public RuleOption<bool> Loop { get; }

        // 分割
        public RuleOption<bool> Split { get; }

        // NoiseFilter
        public RuleOption<bool> NoiseFilter { get; }

        // PCT
        public RuleOption<bool> PCT { get; }
        public RuleOption<bool> AD5 { get; }

        // マーク
        public RuleOption<bool> Mark { get; }

        // 一つの音源のみでチップの種類を変更できるようにするかどうか
        public BaseOption<bool> MultiChange { get; }


        private ChipFamily _family;


        public ProjectInformation(ChipFamily family, bool multiChange, RulesTable ruleTable)
        {
            _family = family;
            // The choices come from the ICBody list, and the starting value is stored without
            // running rules.
            Chip = new ListRuleOption<ChipFamily>(family, true, ItemType.ICBody, ruleTable);

            // These flags start false and disabled.
            Loop = new RuleOption<bool>(false, false, ItemType.Info_Loop, ruleTable);
            Split = new RuleOption<bool>(false, false, ItemType.Info_Split, ruleTable);
            NoiseFilter = new RuleOption<bool>(false, false, ItemType.Info_NoiseFilter, ruleTable);
            PCT = new RuleOption<bool>(false, false, ItemType.Info_PCT, ruleTable);
            AD5 = new RuleOption<bool>(false, false, ItemType.Info_AD5, ruleTable);
            Mark = new RuleOption<bool>(false, false, ItemType.Info_Mark, ruleTable);

            // MultiChange has no rules; its label is built from the family and its value.
            MultiChange = new BaseOption<bool>(multiChange, true, family);
        }


        // メモ: これされなかったら（多分）落ちる
        internal void Initialize()
        {
            // Passes the recorded family through Chip's Value setter so its rules can run; the
            // setter does nothing when Chip already holds that family or Verify rejects it.
            Chip.Value = _family;
        }


        internal void ChangeRuleTable(ChipFamily family, RulesTable ruleTable)
        {
            // A later Initialize assigns this recorded family to Chip; ChangeRuleTable itself does
            // not change Chip's value.
            _family = family;
            Chip.ChangeRuleTable(ruleTable);

            Loop.ChangeRuleTable(ruleTable);
            Split.ChangeRuleTable(ruleTable);
            NoiseFilter.ChangeRuleTable(ruleTable);
            PCT.ChangeRuleTable(ruleTable);
            AD5.ChangeRuleTable(ruleTable);

            Mark.ChangeRuleTable(ruleTable);
        }


        // 言語切り替え
        internal void LanguageChange()
        {
            Chip.LanguageChange();

            Loop.LanguageChange();
            Split.LanguageChange();
            NoiseFilter.LanguageChange();
            PCT.LanguageChange();
            AD5.LanguageChange();

            Mark.LanguageChange();
        }
    }
}
