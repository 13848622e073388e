/*
 * Describes an NY1 bin file with fixed recommendations: a "-02" FDB suffix, the NX1TMz1xV0 OTP,
 * and no OTP config file.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using System.Collections.Generic;
using OptionValues = Quaneno.Bin.Core.Options;

namespace Quaneno.QWriter.Core
{
	class NY1BinFile : absBinFile
	{
		public NY1BinFile(IBinFile binFile, string filePath) : base(binFile, filePath)
		{
		}

		public override string RecommendedFDB => BaseRecommendedFDB + "-02";

		public override string RecommendedOTP => BaseRecommendedOTP;

		public override string BaseRecommendedOTP => OtpId.NX1TMz1xV0.ToString();

		public override bool HasRecommendedIC => true;

		public override bool SupportTrimSetting => true;

		public override OtpId UnknownDefaultOtpId => OtpId.NX1TMz1xV0;

		public override bool UseOtpConfigFile(Otp otp)
		{
			return false;
		}

		public override List<OptionValues.VoltageType> TrimVddList
		{
			get
			{
				// NY1T series chips may trim only to 4.8 V; every other series also allows 6.9 V.
				if (Chip.ChipSeries == ChipSeries.NY1T)
				{
					return new List<OptionValues.VoltageType> { OptionValues.VoltageType.V4_8 };
				}
				return new List<OptionValues.VoltageType> { OptionValues.VoltageType.V4_8, OptionValues.VoltageType.V6_9 };
			}
		}
	}
}
