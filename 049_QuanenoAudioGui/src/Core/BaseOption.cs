/*
 * Holds one option value with an enabled flag and a text label, and reports changes through
 * property notifications and internal events. Setting Value runs a fixed sequence: the
 * before-change hook, then storing the value, then rebuilding Text from the value (and from the
 * chip family when one was given), then the after-change hook. Subclasses override these virtual
 * hooks to run rules around that sequence. LanguageChange rebuilds the label for the current
 * value.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Core;


namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// ルール機能のないオブジェクト. ※このフォルダ内に移動。
    /// </summary>
    public class BaseOption<T> : NotifyData, IOptionBase
    {
        protected bool _enabled;
        protected T _value;
        private string _text;


        /// <summary>
        /// Fires after the new value is stored and Text is rebuilt, passing the old and new value;
        /// BeforeValueChanged fires while Value still holds the old one.
        /// </summary>
        internal event ValueChangedEventHandle<T> ValueChanged;
        internal event ValueChangedEventHandle<T> BeforeValueChanged;
        internal event EnabledChangedEventHandle<T> EnabledChanged;
        /// <summary>
        /// Uses the enabled-changed delegate type, so handlers receive the option itself, not the
        /// new text.
        /// </summary>
        internal event EnabledChangedEventHandle<T> TextChanged;


        /// <summary>
        /// The chained constructor builds the label from family and value before ChipFamily is
        /// assigned here; after that, the Value setter and LanguageChange use the family branch.
        /// </summary>
        public BaseOption(T value, bool enabled, ChipFamily family) : this(value, enabled, OptionFactory.GetOptionText<T>(family, value))
        {
            ChipFamily = family;
        }

        protected ChipFamily ChipFamily { get; set; } = ChipFamily.Unknown;

        /// <summary>
        /// Text from the value alone, as the Value setter builds it while ChipFamily is Unknown.
        /// </summary>
        public BaseOption(T value, bool enabled = true) : this(value, enabled, OptionFactory.GetOptionText(value))
        {
        }

        /// <summary>
        /// Stores all three fields directly and raises no event, so construction never runs a
        /// change hook.
        /// </summary>
        public BaseOption(T value, bool enabled, string text)
        {
            _enabled = enabled; 
            _value = (T)value; 
            _text = text;
        }

        public virtual bool Enabled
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

        public virtual T Value
        {
            get 
            { 
                return _value; 
            }
            set
            {
                // 値の妥当性検証
                // 値に変化がないか, 値設定となるプロパティ以外を排除
                if (value == null || value.Equals(_value)) { return; }

                // 値の一つ前の値を代入
                T exValue = _value;

                // Null, or a value that Equals the current one, has already returned with no
                // notification. Example: changing Value from 0 to 5 calls this hook with (0, 5)
                // while _value is still 0.
                OnBeforeValueChanged(exValue, value);

                // 値を更新
                _value = (T)value;
                // Text is rebuilt before the after-change hook so that listeners see the new
                // label; the Text setter notifies only when the string actually differs.
                Text = ChipFamily == ChipFamily.Unknown ? OptionFactory.GetOptionText(value) : OptionFactory.GetOptionText(ChipFamily, value);

                OnValueChanged(exValue, _value);
            }
        }

        public virtual string Text
        {
            get 
            { 
                return _text; 
            }
            set
            {
                // 値に変化がなければ戻る
                if (_text == value) { return; }

                _text = value;
                OnTextChanged();
            }
        }

        /// <summary>
        /// Returns the label, not the value, so string conversion shows Text.
        /// </summary>
        public override string ToString()
        {
            return _text;
        }

        protected virtual void OnBeforeValueChanged(T exValue, T value)
        {
            BeforeValueChanged?.Invoke(exValue, value);
        }

        protected virtual void OnValueChanged(T exValue, T value)
        {
            // The property notification goes out before the typed ValueChanged event.
            OnValueChanged();
            ValueChanged?.Invoke(exValue, value);
        }

        /// <summary>
        /// Raises only the Value property notification, without the ValueChanged event.
        /// </summary>
        public void OnValueChanged()
        {
            OnPropertyChanged("Value");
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

        /// <summary>
        /// Makes the same family-or-value text choice as the Value setter, for the current value.
        /// </summary>
        internal protected virtual void LanguageChange()
        {
            Text = ChipFamily == ChipFamily.Unknown ? OptionFactory.GetOptionText(Value) : OptionFactory.GetOptionText(ChipFamily, Value);
        }
    }
}
