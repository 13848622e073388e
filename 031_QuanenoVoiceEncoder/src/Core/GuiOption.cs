/*
 * Wraps a GUI value tied to an ItemType, whose display text comes from OptionFactory and whose
 * value-change rule comes from the GuiRulesTable. Setting Value calls OnBeforeValueChanged, stores
 * the value, recomputes Text, then calls OnValueChanged, which hands the old value, the new value
 * and this option to the rule and runs it unless StopRule is set. The internal parameterless
 * OnValueChanged reruns the rule for the current value and raises a Value change without altering
 * anything.
 */
using Quaneno.VoiceEncoder.Core.Factory;
using Quaneno.VoiceEncoder.Core.Rules;
using Quaneno.VoiceEncoder.Rules;

namespace Quaneno.VoiceEncoder.Core
{
    public class GuiOption<T> : BaseOption<T>
    {
        protected IRule _OnValueChangeRule;
        private readonly bool _anychange;
        internal ItemType OptionType { get; private set; }
        /// <summary>
        /// While set, the rule's fields are still filled but Excuse is not called.
        /// </summary>
        internal bool StopRule { private get; set; }

        public GuiOption(T value, bool enabled, ItemType optionType, GuiRulesTable ruleTable, bool anychange = false) : base(value, enabled, OptionFactory.GetOptionText<ItemType>(optionType))
        {
            _anychange = anychange;
            Initialization(optionType, ruleTable);
        }

        private void Initialization(ItemType optionType, GuiRulesTable ruleTable)
        {
            OptionType = optionType;
            _OnValueChangeRule = ruleTable.GetOnValueChangeRule(optionType);
            Text = OptionFactory.GetOptionText<ItemType>(optionType);
        }

        public override T Value
        {
            get { return _value; }
            set
            {
                try
                {
                    // Null is ignored, and so is a value equal to the current one unless anychange
                    // was given, in which case equal values run the full sequence.
                    if (value is null)
                    {
                        return;
                    }

                    if (!_anychange && value.Equals(_value))
                    {
                        return;
                    }

                    T previous = _value;
                    OnBeforeValueChanged(previous, value);
                    _value = value;
                    // Uses the chip-series lookup when _chipSeries is known, otherwise the
                    // value-only lookup.
                    Text = _chipSeries != ChipSeries.Unknow ? OptionFactory.GetOptionText<T>(_chipSeries, value) : OptionFactory.GetOptionText<T>(value);
                    OnValueChanged(previous, _value);
                }
                catch (System.Exception e)
                {
                    throw e;
                }
            }
        }

        protected override void OnValueChanged(T exValue, T value)
        {
            try
            {
                // Rules of another type, or no rule, skip straight to base.OnValueChanged.
                if (_OnValueChangeRule is AbstractGuiRule<T> rule)
                {
                    rule.ExValue = exValue;
                    rule.Value = value;
                    rule.Option = this;
                    if (!StopRule)
                    {
                        _OnValueChangeRule.Excuse();
                    }
                }
                base.OnValueChanged(exValue, value);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        internal void OnValueChanged()
        {
            if (_OnValueChangeRule is AbstractGuiRule<T> rule)
            {
                rule.ExValue = Value;
                rule.Value = Value;
                rule.Option = this;
                if (!StopRule)
                {
                    _OnValueChangeRule.Excuse();
                }
            }
            OnPropertyChanged("Value");
        }
    }
}
