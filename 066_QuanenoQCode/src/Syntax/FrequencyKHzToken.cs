/*
 * Turns kilohertz text such as "2.45k" or "4096 kHz" into a token that holds a double kHz value
 * and an integer value with the fraction truncated. CreateToken matches the text against a regex
 * built on first use, then parses the number as a double or an int. On failure it reports
 * PARSE_ERROR but still returns the token. The Hz and MHz views are computed from ValueInKHz.
 */
using System.Globalization;
using System.Text.RegularExpressions;

using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Syntax
{
	public sealed class FrequencyKHzToken : Token, IFrequencyToken
	{
		#region -- Private Constructor --
		private FrequencyKHzToken(string text, Location location) : base(text, location)
		{
		}
		#endregion

		#region -- Internal Method --
		internal static FrequencyKHzToken CreateToken(IErrorCollect ec, string text, Location location)
		{
			var token = new FrequencyKHzToken(text, location);

			var match = PatternRegex.Match(text);
			if (match.Success == true)
			{
				// Group 2 is the optional fractional part, so "2.45k" takes this branch and gives
				// ValueInKHz 2.45 and Value 2.
				if (match.Groups[2].Success == true)
				{
					double value = 0;
					if (double.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value) == true)
					{
						token.ValueInKHz = value;
					}
					else
					{
						ec.Add(location, QCodeErrorId.PARSE_ERROR);
					}

					// 小数点以下は切り捨て
					token.Value = (int)token.ValueInKHz;
				}
				else
				{
					int value = 0;
					// A digit run too long for int fails here, reports an error and leaves Value
					// at 0.
					if (int.TryParse(match.Groups[1].Value, out value) == true)
					{
						token.Value = value;
					}
					else
					{
						ec.Add(location, QCodeErrorId.PARSE_ERROR);
					}

					token.ValueInKHz = (double)token.Value;
				}
			}
			else
			{
				ec.Add(location, QCodeErrorId.PARSE_ERROR);
			}

			return token;
		}
		#endregion

		#region -- IFrequencyToken Interface --
		double IFrequencyToken.ValueInHz
		{
			// For example, 2.45 kHz gives 2450.0 Hz.
			get { return (this.ValueInKHz * 1000.0); }
		}
		#endregion

		#region -- ValueInKHz Property --
		public double ValueInKHz
		{
			get;
			private set;
		}
		#endregion

		#region -- IFrequencyToken.ValueInMHz Property --
		double IFrequencyToken.ValueInMHz
		{
			get { return (this.ValueInKHz / 1000.0); }
		}
		#endregion

		#region -- Value Property --
		public int Value
		{
			get;
			private set;
		}
		#endregion

		// 数を表記するパターンに一致
		// 例
		//	2.45k
		//	100 k
		//	4096 Khz
		//	4096  kHz
		private static Regex _patternRegex;
		private static Regex PatternRegex
		{
			get
			{
				if (_patternRegex == null)
				{
					// The pattern has no anchors, so the match may start anywhere in the text.
					_patternRegex = new Regex("(\\d+(\\.\\d+)?)\\s*k(hz)?", RegexOptions.IgnoreCase);
				}
				return _patternRegex;
			}
		}

	}
}
