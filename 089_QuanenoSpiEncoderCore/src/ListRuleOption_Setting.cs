/*
 * Adds a staged TempValue to a list option. Initialization copies Value into it, and edits to the
 * stage raise only a TempValue notification. Verify commits it through the Value setter, where
 * null or unchanged values are ignored and the usual rule hooks run.
 */
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class ListRuleOption_Setting<T> : ListRuleOption<T>
    {
        protected T _tempValue;

        internal ListRuleOption_Setting(T value, bool enabled, ItemType optionType, RulesTable factory)
            : base(value, enabled, optionType, factory)
        {
        }

        public virtual T TempValue
        {
            get => _tempValue;
            set
            {
                try
                {
                    if (value == null || !value.Equals(_tempValue))
                    {
                        _tempValue = value;

                        OnPropertyChanged("TempValue");
                    }
                }
                catch (System.Exception exception)
                {
                    throw new System.Exception(exception.Message);
                }
            }
        }

        internal void Initialization() => TempValue = Value;

        internal void Verify() => Value = TempValue;
    }
}
