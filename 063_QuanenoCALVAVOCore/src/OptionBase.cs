/*
 * Base for bindable options: a value, an enabled flag, a display text and a success flag. Each
 * raises a property change only when it actually changes, except that AllowChange lets an equal
 * value be assigned and announced again. Unless a text is passed in, the text is what OptionUtil
 * gives for the initial value.
 */
using System;
using Quaneno.CALVAVO.Core.Util;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 自訂基底.
    /// </summary>
    public class OptionBase<T> : NotifyData, IOptionBase
    {
        #region Field
        /// <summary>
        /// Starts as true until something reports a failure.
        /// </summary>
        private bool _success = true;

        /// <summary>
        /// 啟用.
        /// </summary>
        protected bool _enabled;

        /// <summary>
        /// 值.
        /// </summary>
        protected T _value;

        /// <summary>
        /// 允許變更.
        /// </summary>
        protected bool AllowChange { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// 建構子.
        /// </summary>
        /// <param name="value">值.</param>
        /// <param name="enabled">啟用.</param>
        /// <param name="allowChange">允許變更.</param>
        public OptionBase(T value, bool enabled, bool allowChange = false) : this(value, enabled, OptionUtil.GetOptionText(value), allowChange)
        {
            
        }

        /// <summary>
        /// Stores the arguments without raising any notification.
        /// </summary>
        public OptionBase(T value, bool enabled, string text, bool allowChange = false)
        {
            AllowChange = allowChange;
            _enabled = enabled;
            _value = value;
            _text = text;
        }

        #endregion
        /// <summary>
        /// 啟用.
        /// </summary>
        public virtual bool Enabled
        {
            get => _enabled;
            set
            {
                try
                {
                    if (_enabled == value)
                        return;
                    _enabled = value;
                    OnPropertyChanged();
                }
                catch (Exception ex)
                {
                    // Any exception from the notification is rethrown with the same message,
                    // keeping the original as the inner exception.
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// 值.
        /// </summary>
        public virtual T Value
        {
            get => _value;
            set
            {
                try
                {
                    // Null is never stored. An equal value is stored and announced again only when
                    // AllowChange is set.
                    if (value != null && (!value.Equals(_value) || AllowChange))
                    {
                        _value = value;
                        OnPropertyChanged();
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        private string _text;

        /// <summary>
        /// 文字.
        /// </summary>
        public virtual string Text
        {
            get => _text;
            set
            {
                if (_text == value)
                    return;
                _text = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 成功.
        /// </summary>
        public bool Success
        {
            get => _success;
            set
            {
                if (_success != value)
                {
                    _success = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// 轉換為字串.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns the display text, not the value.
            return _text;
        }
    }
}
