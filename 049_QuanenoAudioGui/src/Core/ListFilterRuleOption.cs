/*
 * Filter rule options that also keep a dictionary of selectable entries. The entries come from the
 * factory by item type, and each is an enabled BaseOption keyed by its value. Value is not checked
 * against the list here. LanguageChange refreshes this option's label and then every entry's
 * label. The Section and Sentence variants pass their context object to the after-change rule.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Rules;
using Quaneno.Util;
using Quaneno.Core;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// ルール機能のあるリストを持ったオブジェクト. ※Factoryは削除。このフォルダ内に移動。
    /// </summary>
    public class ListFilterRuleOption<T> : FilterRuleOption<T>
    {
        public ObservableDictionary<T, BaseOption<T>> List { get; internal set; }


        internal ListFilterRuleOption(T value, bool enabled, ItemType optionType, FilterRulesTable rule) : base(value, enabled, optionType, rule)
        {
            // Each choice becomes an enabled entry, keyed by its value and labelled from that
            // value.
            T[] Array = OptionFactory.GetList<T>(optionType);

            // Created before the null check, so List is an empty dictionary, never null, when the
            // factory returns no array.
            List = new ObservableDictionary<T, BaseOption<T>>();
            if (Array == null) { return; }

            foreach (T number in Array) { List[number] = new BaseOption<T>(number, true, OptionFactory.GetOptionText(number)); }
        }


        internal protected override void LanguageChange()
        {
            // Refreshes this option's own label first, then the label of each entry.
            base.LanguageChange();

            foreach (var pair in List) { pair.Value.LanguageChange(); }
        }
    }


    /// <summary>
    /// ルール機能のあるリストを持ったオブジェクト
    /// セクションを持っている. ※Factoryは削除。このフォルダ内に移動。
    /// </summary>
    public class ListFilterRuleOption_Section<T> : ListFilterRuleOption<T>
    {
        public AudioFilterSection Section { get; }


        // プロパティの変更に関わらないようにするプロパティ
        // キャンセル機能が行われるとき等に使用
        internal bool Lock { get; set; }


        internal ListFilterRuleOption_Section(T value, bool enabled, ItemType optionType, AudioFilterSection section, FilterRulesTable factory) : base(value, enabled, optionType, factory)
        {
            Section = section;
        }


        protected override void OnValueChanged(T exValue, T value)
        {
            // Section goes only to the after-change rule and is set before the base call runs it.
            if (_OnValueChangeRule is AbstractFilterSectionRule<T> rule)
            {
                rule.Section = Section;
            }

            base.OnValueChanged(exValue, value);
        }
    }



    /// <summary>
    /// ルール機能のあるリストを持ったオブジェクト
    /// 文を持っている ※Factoryは削除。このフォルダ内に移動。
    /// </summary>
    public class ListFilterRuleOption_Sentence<T> : ListFilterRuleOption<T>
    {
        public AudioFilterSentence Sentence { get; }


        // プロパティの変更に関わらないようにするプロパティ
        // キャンセル機能が行われるとき等に使用
        internal bool Lock { get; set; }


        internal ListFilterRuleOption_Sentence(T value, bool enabled, ItemType optionType, AudioFilterSentence sentence, FilterRulesTable factory) : base(value, enabled, optionType, factory)
        {
            Sentence = sentence;
        }


        protected override void OnValueChanged(T exValue, T value)
        {
            // Sentence goes only to the after-change rule and is set before the base call runs it.
            if (_OnValueChangeRule is AbstractFilterSentenceRule<T> rule)
            {
                rule.Sentence = Sentence;
            }

            base.OnValueChanged(exValue, value);
        }
    }
}
