using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.Options.Converters
{
	/// <summary>
	/// Reads one serial control mode, matched case-insensitively against each enum value's QC text
	/// as SerialControlModesConverter matches each item of its list.
	/// </summary>
	class SerialControlModeConverter : IOptionValueConverter
	{
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			var key = value.Trim();
			foreach (var n in Enum.GetValues(typeof(SerialControlMode)))
			{
				if (string.Compare(n.QcText(), key, true) == 0)
				{
					result = (SerialControlMode)n;
					return true;
				}
			}
			result = null;
			ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
			return false;
		}
	}
}
