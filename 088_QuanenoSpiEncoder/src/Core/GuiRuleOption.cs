/*
 * An option value that runs a rule looked up from a GuiRulesTable whenever its value changes. The
 * constructor and ChangeRuleTable fetch the rule for the option's ItemType. The Value setter drops
 * nulls and, unless Anychange is set, equal values. It then hands the previous value, the new
 * value and the option itself to the rule before the base change handling runs. The parameterless
 * OnValueChanged reruns the rule with the current value as both old and new, then announces Value.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Rules;
using Quaneno.SpiEncoder.Rules;
using Quaneno.SpiEncoder.Core.Factory;

namespace Quaneno.SpiEncoder.Core
{
    public class GuiRuleOption<T> : BaseOption<T>
    {
        /// <summary>
        /// On Value changed rule.
        /// </summary>
        protected IRule OnValueChangeRule { get; private set; }

        /// <summary>
        /// Option's type.
        /// </summary>
        internal ItemType OptionType { get; private set; }

        /// <summary>
        /// Compare new option value any times when new value is setted.
        /// </summary>
        protected bool Anychange { get; }

        /// <summary>
        /// Target chip series type.
        /// </summary>
        protected ChipSeries Series { get; private set; }

        /// <summary>
        /// The base receives the option text through the generic overload, and Initialization sets
        /// Text again through the non-generic one.
        /// </summary>
        public GuiRuleOption(T value, bool enabled, ChipSeries chipSeries, ItemType optionType, GuiRulesTable
            ruleTable, bool anychange = false) : base(value, enabled, OptionFactory.GetOptionText<ItemType>(optionType))
        {
            Anychange = anychange;
            Series = chipSeries;
            Initialization(optionType, ruleTable);
        }

        /// <summary>
        /// Initial option.
        /// </summary>
        /// <param name="optionType">Option's type.</param>
        private void Initialization(ItemType optionType, GuiRulesTable ruleTable)
        {
            OptionType = optionType;
            OnValueChangeRule = ruleTable.GetOnValueChangeRule(optionType);
            Text = OptionFactory.GetOptionText(optionType);
        }

        /// <summary>
        /// Property Value.
        /// </summary>
        public override T Value
        {
            get
            {
                return _value;
            }
            set
            {
                try
                {
                    // Null is ignored. With Anychange, setting an equal value still runs the rule
                    // and the base change handling.
                    if (value == null) return;
                    if (!Anychange && value.Equals(_value)) return;
                    var eValue = _value;
                    _value = value;
                    OnValueChanged(eValue, _value);
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
                finally { };
            }
        }

        /// <summary>
        /// Value changed event handler.
        /// </summary>
        /// <param name="exValue">Ex-Value.</param>
        /// <param name="value">New Value.</param>
        protected override void OnValueChanged(T exValue, T value)
        {
            try
            {
                // Only a rule typed for this T receives the values. A rule of another type is
                // skipped, but the base handler still runs.
                if (OnValueChangeRule is AbstractGuiRule<T> abstractRule)
                {
                    abstractRule.ExValue = exValue;
                    abstractRule.Value = value;
                    abstractRule.Option = this;
                    // The rule runs after _value already holds the new value and before
                    // base.OnValueChanged.
                    OnValueChangeRule.Excuse();
                }
                base.OnValueChanged(exValue, value);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally { };
        }

        /// <summary>
        /// Re-applies the value changed rule with the current value.
        /// </summary>
        internal void OnValueChanged()
        {
            if (OnValueChangeRule is AbstractGuiRule<T> abstractRule)
            {
                // Old and new are both the current value, so the rule sees no change in value.
                abstractRule.ExValue = Value;
                abstractRule.Value = Value;
                abstractRule.Option = this;
                OnValueChangeRule.Excuse();
            }
            OnPropertyChanged("Value");
        }

        /// <summary>
        /// Enabled of option.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                try
                {
                    // Unchanged values are ignored, so OnEnabledChanged runs only on a real
                    // change.
                    if (_enabled == value) return;
                    _enabled = value;
                    OnEnabledChanged();
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
                finally { };
            }
        }

        /// <summary>
        /// Swaps in the rule for the same option type without running it. OnValueChanged() applies
        /// it to the current value.
        /// </summary>
        internal virtual void ChangeRuleTable(ChipSeries series, GuiRulesTable ruleTable)
        {
            Series = series;
            OnValueChangeRule = ruleTable.GetOnValueChangeRule(OptionType);
        }

        /// <summary>
        /// Option language changed.
        /// Only Mute_Option need.
        /// </summary>
        public override void LanguageChange()
        {
            Text = OptionFactory.GetOptionText(OptionType);
        }
    }
}
