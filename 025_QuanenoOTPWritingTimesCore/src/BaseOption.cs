/*
 * Wraps a single bindable value with an enabled flag and a display text, raising PropertyChanged
 * plus its own events when either changes. Setting Value runs in a fixed order: BeforeValueChanged
 * fires with the old value still stored, then the value is stored, the text is refreshed from
 * OptionFactory, and PropertyChanged and ValueChanged fire last. Subclasses override the protected
 * hooks to insert rule handling.
 */
using Quaneno.OTP_Writing_Times.Core.Factory;
using System;

namespace Quaneno.OTP_Writing_Times.Core
{
	public class BaseOption<T> : NotifyData, IOptionBase
	{
		#region variable
		// option is enabled or not
		protected bool _enabled;
		protected T _value;
		private string _text;
		#endregion

		#region event
		public event ValueChangedEventHandle<T> ValueChanged;

		public event ValueChangedEventHandle<T> BeforeValueChanged;

		public event EnabledChangedEventHandle<T> EnabledChanged;
		#endregion

		#region constructor
		/// <summary>
		/// The display text is derived from the initial value.
		/// </summary>
		public BaseOption(T value, bool enabled) : this(value, enabled, OptionFactory.GetOptionText(value)) { }

		public BaseOption(T value, bool enabled, string text)
		{
			_enabled = enabled;
			_value = value;
			_text = text;
		}
		#endregion

		#region property

		public virtual bool Enabled
		{
			get
			{
				return _enabled;
			}

			set
			{
				if (_enabled == value)
					return;

				_enabled = value;
				OnPropertyChanged(nameof(Enabled));

				if (EnabledChanged != null)
					EnabledChanged(this);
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
				// Null assignments and values Equal to the current one are ignored and raise no
				// event, so a reference type with default Equals must be replaced by a new
				// instance to notify.
				if (value != null && !value.Equals(this._value))
				{
					var exValue = _value;
					OnBeforeValueChanged(exValue, value);
					_value = value;
					Text = OptionFactory.GetOptionText(value);
					OnValueChanged(exValue, _value);
				}
			}
		}

		public virtual string Text
		{
			get
			{
				return this._text;
			}
			set
			{
				if (this._text != value)
				{
					this._text = value;
					OnPropertyChanged(nameof(Text));
				}
			}
		}
		#endregion

		#region protected method
		protected virtual void OnBeforeValueChanged(T exValue, T value)
		{
			if (BeforeValueChanged != null)
				BeforeValueChanged(exValue, value);
		}

		protected virtual void OnValueChanged(T exValue, T value)
		{
			OnPropertyChanged(nameof(Value));

			if (ValueChanged != null)
				ValueChanged(exValue, value);
		}

		protected internal virtual void LanguageChange()
		{
			Text = OptionFactory.GetOptionText(Value);
		}
		#endregion

		#region public method
		public override string ToString()
		{
			return _text;
		}
		#endregion
	}
}
