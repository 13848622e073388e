/*
 * Option types whose value changes run rules from a FilterRulesTable, chosen by item type. Each
 * change runs the before-change rule and the BeforeValueChanged event, stores the value, and then
 * runs the after-change rule followed by the base notifications. The rule is given the old value,
 * the new value and the option just before it executes. The Section and Sentence variants also
 * hand their context object to the after-change rule. ChangeRuleTable swaps both rules at any time
 * without touching the value.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Rules;
using Quaneno.Core;
using System;


namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// ルール機能のあるオブジェクト. ※Factoryは削除。このフォルダ内に移動。
    /// </summary>
    public class FilterRuleOption<T> : BaseOption<T>
    {
        /// <summary>
        /// The hooks use each rule only when it is an AbstractFilterRule&lt;T&gt;; otherwise they
        /// skip it and the base events still fire.
        /// </summary>
        protected IRule _OnValueChangeRule;
        protected IRule _BeforeValueChangeRule;


        internal ItemType OptionType { get; private set; }


        /// <summary>
        /// The label comes from the item type, not the value, and ChipFamily stays Unknown.
        /// </summary>
        internal FilterRuleOption(T value, bool enabled, ItemType optionType, FilterRulesTable ruleTable) : base(value, enabled, OptionFactory.GetOptionText(optionType))
        {
            Initialization(optionType, ruleTable);
        }
        

        private void Initialization(ItemType optionType, FilterRulesTable ruleTable)
        {
            OptionType = optionType;

            _OnValueChangeRule = ruleTable.GetOnValueChangeRule(optionType);
            _BeforeValueChangeRule = ruleTable.GetBeforeValueChangeRule(optionType);
        }

        public override T Value
        {
            get 
            { 
                return _value; 
            }
            set
            {
                // 値の妥当性検証
                // 値に変化がないか, 値設定となるプロパティ以外を排除
                if (value != null && value.Equals(_value)) { return; }

                // 値の一つ前の値を代入
                T exValue = _value;

                // Unlike the base setter, this one stores a null value, has no Verify step and
                // does not rebuild Text from the value.
                OnBeforeValueChanged(exValue, value);

                // 値を更新
                _value = (T)value;

                OnValueChanged(exValue, _value);
            }
        }

        public override bool Enabled
        {
            get { return _enabled; }
            set
            {
                // 値に変化がなければ戻る
                if (_enabled == value) { return; }

                _enabled = (bool)value;
                OnEnabledChanged();
            }
        }



        protected override void OnBeforeValueChanged(T exValue, T value)
        {
            // Only an AbstractFilterRule<T> with the same T runs. ExValue, Value and Option are
            // overwritten on every call just before Excuse, so the rule acts on this change.
            if (_BeforeValueChangeRule is AbstractFilterRule<T> rule)
            {
                rule.ExValue = exValue;
                rule.Value = value;
                rule.Option = this;
                _BeforeValueChangeRule.Excuse();
            }

            // The base event fires whether or not a rule ran.
            base.OnBeforeValueChanged(exValue, value);
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            if (_OnValueChangeRule is AbstractFilterRule<T> rule)
            {
                rule.ExValue = exValue;
                rule.Value = value;
                rule.Option = this;
                _OnValueChangeRule.Excuse();
            }

            base.OnValueChanged(exValue, value);
        }


        /// <summary>
        /// Looks up both rules again in the given table under the stored OptionType; the value,
        /// text and events are not changed.
        /// </summary>
        internal virtual void ChangeRuleTable(RulesTable ruleTable)
        {
            _OnValueChangeRule = ruleTable.GetOnValueChangeRule(OptionType);
            _BeforeValueChangeRule = ruleTable.GetBeforeValueChangeRule(OptionType);
        }

        internal protected override void LanguageChange()
        {
            // While ChipFamily is Unknown, the label is the item type's text again, so it does not
            // depend on Value.
            Text = ChipFamily == ChipFamily.Unknown ? OptionFactory.GetOptionText(OptionType) : OptionFactory.GetOptionText(ChipFamily, Value);
        }
    }

    /// <summary>
    /// ルール機能のあるオブジェクト
    /// Sectionを持っている. ※Factoryは削除。このフォルダ内に移動。
    /// </summary>
    public class FilterRuleOption_Section<T> : FilterRuleOption<T>
    {
        public AudioFilterSection Section { get; }


        // プロパティの変更に関わらないようにするプロパティ
        // キャンセル機能が行われるとき等に使用
        internal bool Lock { get; set; }


        internal FilterRuleOption_Section(T value, bool enabled, ItemType optionType, AudioFilterSection section, FilterRulesTable factory) : base(value, enabled, optionType, factory)
        {
            Section = section;
        }


        protected override void OnValueChanged(T exValue, T value)
        {
            // Section is set before the base call, which fills the remaining rule fields and runs
            // Excuse; only the after-change rule receives it.
            if (_OnValueChangeRule is AbstractFilterSectionRule<T> rule)
            {
                rule.Section = Section;
            }

            base.OnValueChanged(exValue, value);
        }
    }

    /// <summary>
    /// ルール機能のあるオブジェクト
    /// Sentenceを持っている. ※Factoryは削除。このフォルダ内に移動。
    /// </summary>
    public class FilterRuleOption_Sentence<T> : FilterRuleOption<T>
    {
        public AudioFilterSentence Sentence { get; }


        // プロパティの変更に関わらないようにするプロパティ
        // キャンセル機能が行われるとき等に使用
        internal bool Lock { get; set; }


        internal FilterRuleOption_Sentence(T value, bool enabled, ItemType optionType, AudioFilterSentence sentence, FilterRulesTable factory) : base(value, enabled, optionType, factory)
        {
            Sentence = sentence;
        }


        protected override void OnValueChanged(T exValue, T value)
        {
            // Sentence is set before the base call, which fills the remaining rule fields and runs
            // Excuse; only the after-change rule receives it.
            if (_OnValueChangeRule is AbstractFilterSentenceRule<T> rule)
            {
                rule.Sentence = Sentence;
            }

            base.OnValueChanged(exValue, value);
        }
    }
}
