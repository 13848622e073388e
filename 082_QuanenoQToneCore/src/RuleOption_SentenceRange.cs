/*
 * Represents sentence-range options that carry a page-2 flag and their own step-table-type
 * selector. Before the base rule runs, each override writes IsMode2, and where relevant a pin,
 * into the after-change rule when it is an AbstractPinRule<T>.
 */
namespace Quaneno.QTone.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.QTone.Core.Collection;
    using Quaneno.QTone.Core.Factory;
    using Quaneno.QTone.Core.Rules;
    using System.Collections.ObjectModel;

    public class RuleOption_SentenceRange<T> : RuleOption<T>
    {
        public ListRuleOption_StepTableType<StepTableType> SentenceType { get; private set; }
        public ObservableCollection<int> SentenceList { get; private set; }
        public bool IsMode2 { get; }

        /// <summary>
        /// The option itself is always registered as ItemType.SentenceRange; the itemType argument
        /// selects the rule only for the SentenceType child.
        /// </summary>
        internal RuleOption_SentenceRange(T value, bool enabled, ChipSeries series, ItemType itemType, RulesTable ruleTable, bool isMode2 = false ,bool ruleEnable = true) : base(value, enabled, series, ItemType.SentenceRange, ruleTable, ruleEnable)
        {
            IsMode2 = isMode2;

            // The sentence type starts as the voice table (OKY2) and carries the same page-2 flag as
            // its owner.
            SentenceType = new ListRuleOption_StepTableType<StepTableType>(StepTableType.OKY2, true, series, itemType, ruleTable, isMode2, ruleEnable);
            SentenceList = new ObservableCollection<int>();
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            if (OnValueChangeRule is AbstractPinRule<T> abstractPinRule2)
            {
                // A plain sentence range tells the rule it applies to every pin; the pin subclass
                // keeps the pin it set itself.
                if(!(this is RuleOption_PinSentenceRange<T>))
                    abstractPinRule2.Pin = PinType.All;

                abstractPinRule2.IsMode2 = IsMode2;
            }

            base.OnValueChanged(exValue, value);
        }
    }

    public class ListRuleOption_StepTableType<T> : ListRuleOption<T>
    {
        public bool IsMode2 { get; }
        public ListRuleOption_StepTableType(T value, bool enabled, ChipSeries series, ItemType optionType, RulesTable rulesTable, bool isMode2, bool ruleEnable = true) : base(value, enabled, series, optionType, rulesTable, ruleEnable)
        {
            IsMode2 = isMode2;
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            // Only the page flag is passed on; the rule's pin is left as it is.
            if(OnValueChangeRule is AbstractPinRule<T> abstractPinRule)
            {
                abstractPinRule.IsMode2 = IsMode2;
            }

            base.OnValueChanged(exValue, value);
        }
    }
}
