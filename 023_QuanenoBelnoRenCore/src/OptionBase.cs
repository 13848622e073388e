/*
 * A bindable option that holds a value, an enabled flag and display text, and raises
 * PropertyChanged when any of them is set to something different. The Value setter ignores null,
 * and ignores an equal value unless AllowChange is set. Otherwise it asks OnBeforeValueChanged
 * whether to store the new value, then calls OnValueChanged with whatever value is now stored.
 * Subclasses override these hooks to add rules. Exceptions in the Enabled and Value setters are
 * rethrown wrapped, with the original as InnerException.
 */
using System;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// –D™ÌøÔ∂µ™¯æ‹¶Ê°B–D™ÌªDøÔ∂µ≠»πÔ°C
    /// </summary>
    /// <typeparam name="T">–D™ÌøÔ∂µ°A[¥c§l°B√Ë-µ£ø˝]°C</typeparam>
    public class OptionBase<T> : NotifyData, IOptionBase
    {
        #region Protected variable

        /// <summary>
        /// Protected so that overriding setters in subclasses can write the state directly without
        /// re-entering the base setters.
        /// </summary>
        protected bool _enabled;

        protected T _value;

        #endregion

        #region private variable
        private string _text;
        #endregion

        #region readonly variable

        /// <summary>
        /// ¶P≥ÌªPêÙ™Ï≠»¨O§_™L≥]©w (®•°ı‘Y°ÏÆı÷°Æ…Æı)
        /// </summary>
        protected bool AllowChange { get; }
        #endregion

        #region Constructor

        /// <summary>
        /// Ω—« OptionBase °C
        /// </summary>
        /// <param name="value">–D™ÌÀøÔ∂µÆ»≠»°C</param>
        /// <param name="enabled">–D™ÌÀøÔ∂µÆ»à Ø§_°C</param>
        /// <param name="allowChange">§_Øı¥ˆ≠»</param>
        public OptionBase(T value, bool enabled, bool allowChange = false) : this(value, enabled, Factory.OptionFactory.GetOptionText(value), allowChange)
        {

        }

        /// <summary>
        /// Ω—« OptionBase °C
        /// </summary>
        /// <param name="value">–D™ÌÀøÔ∂µÆ»≠»°C</param>
        /// <param name="enabled">–D™ÌÀøÔ∂µÆ»à Ø§_°C</param>
        /// <param name="text">‰Ïªˆ–D™ÌÀøÔ∂µÆ»°C</param>
        /// <param name="allowChange">§_Øı¥ˆ≠»</param>
        public OptionBase(T value, bool enabled, string text, bool allowChange = false)
        {

            // The constructor writes the fields directly, so no change hooks or notifications run
            // during construction, and a null value can be stored here even though the Value
            // setter would ignore it.
            AllowChange = allowChange;
            _enabled = enabled;
            _value = value;
            _text = text;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// ®˙§U–D™ÌÀøÔ∂µÆ»à Ø§_°C
        /// </summary>
        public virtual bool Enabled
        {
            get => _enabled;
            set
            {
                try
                {
                    // An assignment that leaves the flag unchanged raises no notification.
                    if (_enabled == value)
                    {
                        return;
                    }
                    _enabled = value;
                    OnEnabledChanged();
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// ®˙§U–D™ÌÀøÔ∂µÆ»≠»°C
        /// </summary>
        public virtual T Value
        {
            get => _value;
            set
            {
                try
                {
                    // The previous value is captured first and passed to both hooks, so they can
                    // compare the old and new values.
                    var oldValue = _value;
                    // Null is silently ignored, so the setter never clears a value.
                    if (value == null)
                    {
                        return;
                    }
                    // With AllowChange set, assigning an equal value still runs both hooks and
                    // raises notifications again.
                    if (value.Equals(_value) && !AllowChange)
                    {
                        return;
                    }
                    // The base before-hook always returns true and raises a Value notification
                    // itself, so a listener sees one notification before the store and another
                    // from OnValueChanged.
                    if (OnBeforeValueChanged(oldValue, value))
                    {
                        _value = value;
                    }
                    // This runs even when the before-hook rejected the value, passing the stored
                    // value, so bindings read back the unchanged value.
                    OnValueChanged(oldValue, _value);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// ®˙§U–D™ÌÀøÔ∂µÆ»°C
        /// </summary>
        public virtual string Text
        {
            get => _text;
            set
            {
                // Equal text, compared by string value, raises no notification.
                if (_text == value)
                {
                    return;
                }
                _text = value;
                OnTextChanged();
            }
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Returns the display text, so lists and combo boxes that call ToString show Text and not
        /// the value.
        /// </summary>
        public override string ToString()
        {

            return _text;
        }
        #endregion

        #region eventWork
        /// <summary>
        /// ≠»πÔ‹ Æﬂ∑QÆ¨°B°°•ıº∆≠»Æ…°}™∫™¯æ‹°C
        /// </summary>
        /// <param name="exValue">≠ÏΩ¨≠»°C</param>
        /// <param name="value">≠n≠Ì≥∆≠»°C</param>
        /// <returns>§_Øı≠ÏΩ= ≠È°ı™˚≥∆°C</returns>
        protected virtual bool OnBeforeValueChanged(T exValue, T value)
        {
            // Override this hook to veto a change by returning false. The base version accepts
            // every change.
            OnPropertyChanged(nameof(Value));
            return true;
        }

        /// <summary>
        /// ≠»πÔ„Ë≠È ¨❑∂‹∆‚¨°£©£  Æ”˜
        /// </summary>
        /// <param name="exValue">≠ÏΩ¨≠»°C</param>
        /// <param name="value">≠n≠Ì≥∆≠»°C</param>
        protected virtual void OnValueChanged(T exValue, T value)
        {
            OnPropertyChanged(nameof(Value));
        }

        /// <summary>
        /// Ωﬂ∑QÆı∫”≠¯• ¨❑¨°∫Æ¨°∫Æ¨°£©£  Æ”˜
        /// </summary>
        protected virtual void OnEnabledChanged()
        {
            OnPropertyChanged(nameof(Enabled));
        }

        /// <summary>
        /// Ωﬂ∑QÆı”ı≠¯Æ…¨°∫Æ¨°∫Æ¨°£©£  Æ”˜
        /// </summary>
        protected virtual void OnTextChanged()
        {
            OnPropertyChanged(nameof(Text));
        }
        #endregion


    }
}
