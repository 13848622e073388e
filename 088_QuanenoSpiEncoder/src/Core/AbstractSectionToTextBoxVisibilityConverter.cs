/*
 * Gives a text box visibility for a section taken from slot 0 of a four-element array. It is
 * Visible when the subclass's Verify accepts the section, and Collapsed otherwise. IsReversed
 * swaps the outcome, except that an array of the wrong length always yields Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.SpiEncoder.Core {
	internal abstract class AbstractSectionToTextBoxVisibilityConverter<T> : IValueConverters where T : class {
		protected AbstractSectionToTextBoxVisibilityConverter() : base(Visibility.Collapsed) { }

		public bool IsReversed {
			get;
			set;
		}

		protected abstract bool Verify(T? section);

		private object Convert(object visibility) {
			// When reversed, any result other than Visible becomes Visible, and Visible becomes
			// the Collapsed default.
			if (IsReversed) {
				if (!visibility.Equals(Visibility.Visible)) {
					return Visibility.Visible;
				} else {
					return DefaultValue;
				}
			} else {
				return visibility;
			}
		}

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			try {
				if (!VerifyValue(value) || value.GetType() != typeof(object[])) { return Convert(DefaultValue); }
				object[] values = value as object[] ?? new object[0];
				if (values == null || values.Length != 4) { return DefaultValue; }
				T? v0 = values[0] as T;
				return Convert((Verify(v0) ? Visibility.Visible : DefaultValue));
			} catch {
				return Convert(DefaultValue);
			}
		}
	}
}
