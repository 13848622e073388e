/*
 * Compares the option, ignoring case but untrimmed, with each SerialControlSpiClockTrigger
 * member's QcText and returns the first match as the enum value; no match reports the expected Low
 * / High choice.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.Options.Converters
{
	internal class SerialControlSpiClockTriggerConverter : IOptionValueConverter
	{
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			foreach (var item in System.Enum.GetValues(typeof(SerialControlSpiClockTrigger)))
			{
				if (string.Compare(item.QcText(), value, true) == 0)
				{
					result = item;
					return true;
				}
			}

			result = null;
			ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "Low / High");
			return false;
		}
	}
}
