/*
 * Converts a reset mode option by lowercasing it, dropping all spaces and looking the result up in
 * a table of full names and short forms; unmatched text reports PARSE_ERROR and yields null.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.Options.Converters
{
	class ResetModeConverter : IOptionValueConverter
	{
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			// Removing spaces lets "Pull-High : S" match "pull-high:s"; only the ends are trimmed
			// of other whitespace.
			var key = value.Replace(" ", "").ToLower().Trim();
			ResetMode r;
			if (map.TryGetValue(key, out r))
			{
				result = r;
				return true;
			}

			result = null;
			ec.Add(location, QCodeErrorId.PARSE_ERROR);
			return false;
		}

		/// <summary>
		/// "p" alone means pull-high, while "pull-low" has no short form.
		/// </summary>
		static Dictionary<string, ResetMode> map = new Dictionary<string, ResetMode>
		{
			{ "floating",ResetMode.FLOATING},
			{ "f",ResetMode.FLOATING},
			{ "pull-high",ResetMode.PULL_HIGH},
			{ "p",ResetMode.PULL_HIGH},
			{ "pull-low",ResetMode.PULL_LOW},
			{ "p:s",ResetMode.NY4_PULL_HIGH_STRONG},
			{ "p:w",ResetMode.NY4_PULL_HIGH_WEAK},
			{ "pull-high:w",ResetMode.NY4_PULL_HIGH_WEAK},
			{ "pull-high:s",ResetMode.NY4_PULL_HIGH_STRONG},
		};
	}
}
