/*
 * Wraps one typed setting value with an enabled flag and a display text, and sends property
 * notifications and its own events when any of them changes. The text comes from OptionFactory for
 * the series and value. It is looked up at construction, again after every Value change, and again
 * on LanguageChange. A Value change runs in a fixed order: BeforeValueChanged with the old and new
 * value, then the field update, then the text refresh, then the Value notification and
 * ValueChanged.
 */
using System.Xml.Serialization;
using Quaneno.QTone.Core.Factory;

namespace Quaneno.QTone.Core
{
    public class BaseOption<T> : NotifyData, IOptionBase
    {
        protected bool _enabled;
        protected T _value;
        private string _text;
        /// <summary>
        /// Only the series constructor assigns this, and it does so after the chained constructor
        /// has already used the series parameter for the text. Instances built with the text
        /// constructor keep Series at its default value for later text lookups.
        /// </summary>
        protected ChipSeries Series;

        public event ValueChangedEventHandle<T> ValueChanged;
        public event ValueChangedEventHandle<T> BeforeValueChanged;
        public event EnabledChangedEventHandle<T> EnabledChanged;

        public BaseOption(T value, bool enabled, ChipSeries series)
            : this(value, enabled, OptionFactory.GetOptionText<T>(series, value))
        {
            this.Series = series;
        }

        public BaseOption(T value, bool enabled, string text)
        {
            this._enabled = enabled;
            this._value = value;
            this._text = text;
        }

        public virtual bool Enabled
        {
            set
            {
                if (this._enabled == value) { return; }
                this._enabled = value;
                OnEnabledChanged();
            }
            get => this._enabled;
        }

        public virtual T Value
        {
            set
            {
                // A value equal to the current one is ignored, so no events fire. For value-type T
                // the null test is always false.
                if (value == null || value.Equals(this._value)) { return; }
                var oldValue = this._value;
                this.OnBeforeValueChanged(oldValue, value);
                this._value = value;
                this.Text = OptionFactory.GetOptionText<T>(Series, value);
                this.OnValueChanged(oldValue, this._value);
            }
            get => this._value;
        }

        [XmlAttribute("Text")]
        public virtual string Text
        {
            set
            {
                if (this._text == value) { return; }
                this._text = value;
                this.OnTextChanged();
            }
            get
            {
                return this._text;
            }
        }

        public override string ToString()
        {
            return this._text;
        }

        protected virtual void OnBeforeValueChanged(T exValue, T value)
        {
            this.BeforeValueChanged?.Invoke(exValue, value);
        }

        protected virtual void OnValueChanged(T exValue, T value)
        {
            this.OnPropertyChanged("Value");
            this.ValueChanged?.Invoke(exValue, value);
        }

        protected virtual void OnEnabledChanged()
        {
            this.OnPropertyChanged("Enabled");
            this.EnabledChanged?.Invoke(this);
        }

        protected virtual void OnTextChanged()
        {
            this.OnPropertyChanged("Text");
        }

        internal virtual void LanguageChange()
        {
            // Text notifies only if the newly looked-up text differs from the current one.
            this.Text = OptionFactory.GetOptionText<T>(Series,Value);
        }
    }
}
