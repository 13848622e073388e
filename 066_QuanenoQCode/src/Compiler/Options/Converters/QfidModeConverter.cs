/*
 * Maps "ID", or "ID+Input" / "ID,Input", trimmed and ignoring case, to a QfidMode; any other text
 * reports the expected choices and yields null.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.Options.Converters
{
	class QfidModeConverter : IOptionValueConverter
	{
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			// Spaces inside the value are not removed, so "id + input" is rejected.
			switch (value.Trim().ToLower())
			{
				case "id+input":
				case "id,input":
					result = QfidMode.ID_INPUT;
					return true;
				case "id":
					result = QfidMode.ID;
					return true;
				default:
					result = null;
					ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "ID / ID+Input");
					return false;
			}
		}
	}
}
