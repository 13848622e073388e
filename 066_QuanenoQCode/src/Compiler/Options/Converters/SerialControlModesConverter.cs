/*
 * Converts a comma-separated list of serial control mode names into a List of SerialControlMode.
 * Each trimmed name is matched, ignoring case, against the QcText of every enum member. An
 * unrecognized name is reported but skipped, so the conversion still succeeds with the names it
 * did recognize; only an exception gives failure and null.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.Options.Converters
{
	class SerialControlModesConverter : IOptionValueConverter
	{
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			try
			{
				var ret = new List<SerialControlMode>();
				var items = value.Split(',');
				foreach (var item in items)
				{
					var key = item.Trim();
					var mode = SerialControlMode.UNKNOWN;
					foreach (var n in Enum.GetValues(typeof(SerialControlMode)))
					{
						if (string.Compare(n.QcText(), key, true) == 0)
						{
							mode = (SerialControlMode)n;
							ret.Add(mode);
						}
					}
					if (mode == SerialControlMode.UNKNOWN)
					{
						ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
					}
				}
				result = ret;
				return true;
			}
			catch
			{
				result = null;
				ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
				return false;
			}
		}
	}
}
