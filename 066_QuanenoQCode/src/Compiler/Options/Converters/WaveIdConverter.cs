/*
 * Converts a wave ID option naming TX, RX or both into a WaveIdMode. TryConvert does the matching,
 * and TryConvertFrom reports the expected RX / TX / RX+TX form when it fails.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.Options.Converters
{
	class WaveIdConverter : IOptionValueConverter
	{
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			WaveIdMode r;
			if(!TryConvert(value, out r))
			{
				ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "RX / TX / RX+TX");
				result = null;
				return false;
			}
			result = r;
			return true;
		}

		private bool TryConvert(string value, out WaveIdMode result)
		{
			result = WaveIdMode.Disable;
			var m = regex.Match(value);
			if (!m.Success)
			{
				return false;
			}

			// The regex takes one name or two joined by "+", "/" or ",", each captured as the
			// first or second name. Naming the same one twice, as in "tx/tx", is rejected below.
			// For example, "rx, TX" sets rx1 and tx2 and gives RX_TX.
			var tx_1 = m.Groups["tx1"].Success;
			var tx_2 = m.Groups["tx2"].Success;
			var rx_1 = m.Groups["rx1"].Success;
			var rx_2 = m.Groups["rx2"].Success;

			if (tx_1 && tx_2)
			{
				return false;
			}
			if(rx_1 && rx_2)
			{
				return false; 
			}

			var exist_tx = tx_1 | tx_2;
			var exist_rx = rx_1 | rx_2;

			if (exist_tx && exist_rx)
			{
				result = WaveIdMode.RX_TX;
			}
			else if (exist_tx)
			{
				result = WaveIdMode.TX;
			}
			else if (exist_rx)
			{
				result = WaveIdMode.RX;
			}
			else
			{
				result = WaveIdMode.Disable;
			}
			return true;
		}

		readonly Regex regex = new Regex("^((?<tx1>tx)|(?<rx1>rx))\\s*([\\+\\/,]\\s*((?<tx2>tx)|(?<rx2>rx))\\s*)?$", RegexOptions.IgnoreCase);
	}

}
