/*
 * Builds a " / n" suffix from the MFCC log energy option, halving it for stereo; the text is empty
 * when that option is missing or zero.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Util;

namespace Quaneno.Bin.Html.OptionFields.Misc
{
	internal class MaxSentenceLength : AbstractOptionField
	{
		public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
		{
			var stereo = false;
			// DualChannel decides stereo when present; MicDualChannel is consulted only when
			// DualChannel is absent.
			var sreso = binfile.GetOption(OptionItem.DualChannel);
			if (sreso == null)
			{
				sreso = binfile.GetOption(OptionItem.MicDualChannel);
				if (sreso != null)
				{
					stereo = ((ITypeResult<SwitchType>)sreso).Value == SwitchType.ON;
				}
			}
			else
			{
				stereo = ((ITypeResult<SwitchType>)sreso).Value == SwitchType.ON;
			}

			sreso = binfile.GetOption(OptionItem.MFCC_LogEnergyPowerSum);
			if (sreso == null) return new GeneralResult("", 0);

			var mac = sreso.GetValue();
			if (mac == 0) return new GeneralResult("", mac);
			// Integer halving, so 401 gives " / 200".
			if (stereo)
			{
				mac = mac / 2;
			}
			return new GeneralResult($" / {mac}", mac);
		}
	}
}
