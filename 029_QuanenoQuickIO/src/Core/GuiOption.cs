/*
 * Observable value holder. Assigning Value a non-null value that is not Equal to the current one
 * stores it, then raises PropertyChanged for "Value" and then ValueChanged with the old and new
 * values. The constructor and SetValue store a value without raising either event. Success is a
 * separate notifying flag, true by default.
 */
using System;

namespace Quaneno.Quick_IO.Core
{
    public class GuiOption<T> : NotifyData
    {
        protected T _value;

        public event ValueChangedEventHandle<T> ValueChanged;

        public T Value
        {
            get => _value;
            set
            {
                // Null assignments are ignored, so the setter can never make Value null. An equal
                // value raises no events.
                if (!(value is null) && !value.Equals(_value))
                {
                    T exValue = _value;
                    _value = value;
                    OnValueChanged(exValue, _value);
                }
            }
        }

        public GuiOption(T value)
        {
            SetValue(value);
        }

        public void SetValue(T value)
        {
            _value = value;
        }

        /// <summary>
        /// Raises both notifications with old and new both set to the current value. This lets a
        /// caller publish a change made silently through SetValue.
        /// </summary>
        public void OnValueChanged()
        {
            OnValueChanged(_value, _value);
        }

        protected void OnValueChanged(T exValue, T value)
        {
            OnPropertyChanged("Value");
            ValueChanged?.Invoke(exValue, value);
        }

        private bool _success = true;
        public bool Success
        {
            get => _success;
            set
            {
                if (_success != value)
                {
                    _success = value;
                    OnPropertyChanged("Success");
                }
            }
        }

    }
}
