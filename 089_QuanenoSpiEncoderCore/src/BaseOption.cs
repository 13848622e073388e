/*
 * Holds one option value with an enabled flag and a display text, and raises both NotifyData
 * property notifications and typed events when any of them changes. The text is derived from the
 * value through OptionFactory. It uses the chip-series lookup when a series was given at
 * construction and the plain lookup otherwise, and it is derived again whenever the value changes
 * and on LanguageChange. Setting Value runs a fixed sequence: BeforeValueChanged with the old and
 * new values, store, refresh the text, then ValueChanged. Subclasses can hook the protected On
 * methods at either end of that sequence.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Factory;

namespace Quaneno.SpiEncoder.Core
{
    public class BaseOption<T> : NotifyData, IOptionBase
    {
        protected bool _enabled;

        protected T _value;

        private string _text;

        public event ValueChangedEventHandle<T> ValueChanged;

        public event ValueChangedEventHandle<T> BeforeValueChanged;

        public event EnabledChangedEventHandle<T> EnabledChanged;

        public event EnabledChangedEventHandle<T> TextChanged;

        public BaseOption(T value, bool enabled)
            : this(value, enabled, OptionFactory.GetOptionText(value))
        {
        }

        /// <summary>
        /// Stays Unknow unless the chip-series constructor sets it; it decides which text lookup
        /// Value and LanguageChange use.
        /// </summary>
        protected readonly ChipSeries _chipSeries = ChipSeries.Unknow;

        public BaseOption(T value, bool enabled, string text)
        {
            _enabled = enabled;

            _value = value;

            _text = text;
        }

        public BaseOption(T value, bool enabled, ChipSeries chipSeries)
            : this(value, enabled, OptionFactory.GetOptionText(chipSeries, value)) => _chipSeries = chipSeries;

        public virtual bool Enabled
        {
            get => _enabled;
            set
            {
                try
                {
                    // Assigning the current value does nothing, so EnabledChanged fires only on an
                    // actual change.
                    if (_enabled == value)
                        return;

                    _enabled = value;

                    OnEnabledChanged();
                }
                catch (System.Exception exception)
                {
                    throw new System.Exception(exception.Message);
                }
            }
        }

        public virtual T Value
        {
            get => _value;
            set
            {
                try
                {
                    // Null and equal values are ignored. Example: changing A to B calls
                    // OnBeforeValueChanged(A, B), stores B, sets Text from B (which may raise
                    // TextChanged), then calls OnValueChanged(A, B).
                    if (value != null && !value.Equals(_value))
                    {
                        T exValue = _value;

                        OnBeforeValueChanged(exValue, value);

                        _value = value;

                        Text = _chipSeries is ChipSeries.Unknow ? OptionFactory.GetOptionText(value) : OptionFactory.GetOptionText(_chipSeries, value);

                        OnValueChanged(exValue, _value);
                    }
                }
                catch (System.Exception exception)
                {
                    throw new System.Exception(exception.Message);
                }
            }
        }

        public virtual string Text
        {
            get => _text;
            set
            {
                if (_text == value)
                    return;

                _text = value;

                OnTextChanged();
            }
        }

        public override string ToString() => _text;

        protected virtual void OnBeforeValueChanged(T exValue, T value) => BeforeValueChanged?.Invoke(exValue, value);

        protected virtual void OnValueChanged(T exValue, T value)
        {
            OnPropertyChanged("Value");

            ValueChanged?.Invoke(exValue, value);
        }

        protected virtual void OnEnabledChanged()
        {
            OnPropertyChanged("Enabled");

            EnabledChanged?.Invoke(this);
        }

        protected virtual void OnTextChanged()
        {
            OnPropertyChanged("Text");

            TextChanged?.Invoke(this);
        }

        public virtual void LanguageChange() => Text = _chipSeries is ChipSeries.Unknow ? OptionFactory.GetOptionText(Value) : OptionFactory.GetOptionText(_chipSeries, Value);
    }
}
