/*
 * Wraps a value of type T together with an enabled flag and a display text, raising property and
 * typed events when any of them changes. The text starts from OptionUtil.GetOptionText(value)
 * unless a text is passed in. It is recomputed on each value change and on LanguageChange.
 */
using Quaneno.Quick_IO.Core.Util;
using System;

namespace Quaneno.Quick_IO.Core {
    public class BaseOption<T>(T value, bool enabled = true) : NotifyData, IOptionBase {
        /// <summary>
        /// The explicit text replaces the one that the field initializer has already computed from
        /// the value.
        /// </summary>
        public BaseOption(T value, bool enabled, string text) : this(value, enabled) {
            _text = text;
        }

        protected bool _enabled = enabled;
        protected T _value = value;
        private string _text = OptionUtil.GetOptionText(value);
        public virtual bool Enabled {
            get => _enabled;
            set {
                try {
                    if (_enabled == value) { return; }
                    _enabled = value;
                    OnEnabledChanged();
                }
                catch (Exception ex) {
                    // If an EnabledChanged or PropertyChanged handler throws, the exception is
                    // rethrown wrapped, and _enabled keeps its new value.
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        public virtual T Value {
            get => _value;
            set {
                // A null value, or one equal to the current value, is ignored without raising any
                // event. Otherwise the order is: BeforeValueChanged with old and new values, then
                // assignment, then the text refresh, then ValueChanged.
                if (value != null && !value.Equals(_value)) {
                    T exValue = _value;
                    OnBeforeValueChanged(exValue, value);
                    _value = value;
                    Text = OptionUtil.GetOptionText(value);
                    OnValueChanged(exValue, _value);
                }
            }
        }
        public virtual string Text {
            get => _text;
            set {
                if (_text == value) { return; }
                _text = value;
                OnTextChanged();
            }
        }
        public override string ToString() {
            return _text;
        }
        public event ValueChangedEventHandle<T>? ValueChanged;
        public event ValueChangedEventHandle<T>? BeforeValueChanged;
        public event EnabledChangedEventHandle<T>? EnabledChanged;
        protected virtual void OnBeforeValueChanged(T exValue, T value) {
            BeforeValueChanged?.Invoke(exValue, value);
        }

        protected virtual void OnValueChanged(T exValue, T value) {
            OnPropertyChanged(nameof(Value));
            ValueChanged?.Invoke(exValue, value);
        }

        protected virtual void OnEnabledChanged() {
            OnPropertyChanged(nameof(Enabled));
            EnabledChanged?.Invoke(this);
        }

        protected virtual void OnTextChanged() {
            OnPropertyChanged(nameof(Text));
        }
        /// <summary>
        /// Rebuilds Text from the current value, so a language switch raises PropertyChanged for
        /// Text only when the resulting string differs.
        /// </summary>
        public virtual void LanguageChange() {
            Text = OptionUtil.GetOptionText(Value);
        }
    }
}
