/*
 * Options that run rules from a RulesTable, chosen by item type, around each value change, and
 * that can refuse a value through Verify. A change passes the equality check and Verify, then runs
 * the before-change rule and event, stores the value, and runs the after-change rule and the base
 * notifications. The rule gets the old value, the new value and the option just before Excuse.
 * RuleOption_Section also gives both rules its Section, and ChangeRuleTable swaps the rules at any
 * time.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Rules;
using Quaneno.Core;


namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// ルール機能を持つ簡易オプションを表す. ※FactoryはRules内へ移動。このフォルダ内に移動。
    /// </summary>
    public class RuleOption<T> : BaseOption<T>
    {
        protected IRule _OnValueChangeRule;
        protected IRule _BeforeValueChangeRule;


        internal ItemType OptionType { get; private set; }


        // セクションクラスが関係ないものはこれ
        internal RuleOption(T value, bool enabled, ItemType optionType, RulesTable ruleTable) : base(value, enabled, OptionFactory.GetOptionText(optionType))
        {
            // This constructor takes its label from the item type and leaves ChipFamily Unknown.
            Initialization(optionType, ruleTable);
        }

        // セクションクラスが関係するものを持った簡易オプションはこれ
        internal RuleOption(T value, bool enabled, ChipFamily family, ItemType optionType, RulesTable ruleTable) : base(value, enabled, family)
        {
            Initialization(optionType, ruleTable);
        }


        private void Initialization(ItemType optionType, RulesTable ruleTable)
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
                if (value != null && (value.Equals(_value) || !Verify(value))) { return; }

                // 値の一つ前の値を代入
                T exValue = _value;

                // Reached for null, which skips both the equality check and Verify, or for a
                // different value that passes Verify; a rejected value has returned with no event.
                // Text is not rebuilt here.
                OnBeforeValueChanged(exValue, value);

                // 値を更新
                _value = (T)value;

                OnValueChanged(exValue, _value);
            }
        }

        // オーバーライドされるべき
        protected virtual bool Verify(T value)
        {
            // The default accepts every value; ListRuleOption limits it to enabled list entries.
            return true;
        }

        public override bool Enabled
        {
            get 
            { 
                return _enabled; 
            }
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
            // Only an AbstractRule<T> with the same T runs. Its fields are overwritten just before
            // Excuse on each call.
            if (_BeforeValueChangeRule is AbstractRule<T> rule)
            {
                rule.ExValue = exValue;
                rule.Value = value;
                rule.Option = this;
                _BeforeValueChangeRule.Excuse();
            }

            base.OnBeforeValueChanged(exValue, value);
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            if (_OnValueChangeRule is AbstractRule<T> rule)
            {
                rule.ExValue = exValue;
                rule.Value = value;
                rule.Option = this;
                _OnValueChangeRule.Excuse();
            }

            // The base raises the Value notification and ValueChanged after the rule has run.
            base.OnValueChanged(exValue, value);
        }


        /// <summary>
        /// Looks up both rules again in the new table under the stored OptionType; the value and
        /// text are not changed.
        /// </summary>
        internal virtual void ChangeRuleTable(RulesTable ruleTable)
        {
            _OnValueChangeRule = ruleTable.GetOnValueChangeRule(OptionType);
            _BeforeValueChangeRule = ruleTable.GetBeforeValueChangeRule(OptionType);
        }

        internal protected override void LanguageChange()
        {
            // Unknown family gives the item type's label; otherwise the label is built from family
            // and the current value.
            Text = ChipFamily == ChipFamily.Unknown ? OptionFactory.GetOptionText(OptionType) : OptionFactory.GetOptionText(ChipFamily, Value);
        }
    }


    /// <summary>
    /// セクションを持つルール機能を持つ簡易オプションを表す. ※FactoryはRules内へ移動。このフォルダ内に移動。
    /// </summary>
    public class RuleOption_Section<T> : RuleOption<T>
    {
        public Section Section { get; }


        // セクションクラスが関係するものはこれ
        internal RuleOption_Section(T value, bool enabled, ItemType optionType, Section section, RulesTable ruleTable) : base(value, enabled, optionType, ruleTable)
        {
            Section = section;
        }


        protected override void OnBeforeValueChanged(T exValue, T value)
        {
            // Section is assigned to the rule before the base hook fills in the remaining fields
            // and calls Excuse.
            if (_BeforeValueChangeRule is AbstractSectionRule<T> rule)
            {
                rule.Section = Section;
            }

            base.OnBeforeValueChanged(exValue, value);
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            if (_OnValueChangeRule is AbstractSectionRule<T> rule)
            {
                // The after-change rule also gets Section, so both rules see the same section.
                rule.Section = Section;
            }

            base.OnValueChanged(exValue, value);
        }
    }
}
