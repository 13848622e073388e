using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Options;
using Quaneno.QCode.Compiler.Util;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Quaneno.QCode.Compiler.Options.Converters {
	/// <summary>
	/// Matches input against each enum member's QcText attributes, then its Description; T must be
	/// an enum.
	/// </summary>
	class OptionValueConverter<T> : IOptionValueConverter {
		public bool TryConvertFrom(string value, Quaneno.Core.ITextLocation location, IErrorCollect ec, out object result) {
			// Checked at call time, so a non-enum T fails only when a value is converted.
			if(!typeof(T).IsEnum) {
				throw new InvalidCastException("not enum type");
			}

			// Members are tried in declaration order; if two share a text, the first declared
			// wins.
			// Every name of a value is tried, with the attributes that name carries.
			foreach(var field in EnumFields.All(typeof(T))) {
				var v = field.GetValue(null);
				var attrs = field.GetCustomAttributes(false).OfType<QcTextAttribute>();
				var des = field.GetCustomAttributes(false).OfType<DescriptionAttribute>().FirstOrDefault();

				foreach(var attr in attrs) {
					// Comparison ignores case and surrounding whitespace of the input.
					if(string.Equals(attr.Text, value.Trim(), StringComparison.OrdinalIgnoreCase)) {
						result = v;
						return true;
					}
				}
				if(des != null) {
					if(string.Equals(des.Description, value.Trim(), StringComparison.OrdinalIgnoreCase)) {
						result = v;
						return true;
					}
				}
			}

			result = null;
			ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
			return false;
		}
	}
}
