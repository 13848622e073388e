/*
 * Reports the option value of whichever of two OTP markups matches a license in the bin file by
 * company and license name, or Disable when none matches.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Html.OptionFields.Misc
{
	internal class CyberonVrField : AbstractOptionField
	{
		public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
		{
			var license = binfile.Licenses;
			// The first match wins: licenses are scanned in order, and for each license RobustFE
			// is tried before RobustVR; markups without the license attribute are skipped.
			foreach(var aa in license)
			{
				foreach(var bb in new OtpMarkup[] { OtpMarkup.RobustFE, OtpMarkup.RobustVR })
				{
					var x = bb.GetAttributeOfType<QuanenoLicenseAttribute>();
					if(x != null)
					{
						if(aa.CompanyName == x.CompanyName && aa.LicenseName == x.LicenseName)
						{
							return new TypeResult<string>(x.OptionValue, 0, x.OptionValue);
						}
					}
				}
			}
			return new TypeResult<string>("Disable", 0, "Disable");
		}
	   
	}
}
