/*
 * Describes an NY3PA bin file. Flash size is picked from the NY3_PA EV buffer, and every OTP body
 * of the chip's family is offered for selection.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.Util;
using OptionValues = Quaneno.Bin.Core.Options;
using System.Linq;
using System;

namespace Quaneno.QWriter.Core
{
	class NY3PABinFile : absBinFile
	{
		public NY3PABinFile(IBinFile binFile, string filePath) : base(binFile, filePath)
		{
		}

		public override string RecommendedFDB
		{
			get
			{
				BinBufferResult bufferResult = BinFile.GetEvBuffer(EvId.NY3_PA, new WriterConfigData(BinFile));
				if (bufferResult.Ok)
				{
					long length = bufferResult.Buffer.Length;					
					// Uses the same 2, 4 or 8 Mbit sizing; 300,000 bytes gives "-04".
					foreach (int flashSizeM in new[] { 2, 4, 8 }						
							.Select(flashSizeM => new { flashSizeM, flashSizeByte = flashSizeM * 1024 * 1024 / 8 })
							.Where(e => length <= e.flashSizeByte)
							.Select(e => e.flashSizeM))
					{
						return $"{BaseRecommendedFDB}-{flashSizeM:00}";
					}
				}
				return "N/A";
			}
		}

		public override string RecommendedOTP => BaseRecommendedOTP;

		public override string BaseRecommendedOTP
		{
			get
			{
				OtpId otpId = BinFileManager.RecommendedOtp(BinFile);
				return otpId == OtpId.Unknown ? "N/A" : otpId.GetDescription();
			}
		}

		/// <summary>
		/// Uses the mask lookup, while BaseRecommendedOTP uses the OTP lookup.
		/// </summary>
		public override bool HasRecommendedIC => (int)BinFileManager.RecommendedMask(BinFile) != -1;

		public override bool SupportTrimSetting => true;

		/// <summary>
		/// Rebuilt on each read from the family's registered bodies, in the order OtpManager
		/// returns them.
		/// </summary>
		public override OtpId[] SupportOtpList => Quaneno.Core.OtpManager
				.GetBodies(BinFile.Chip.ChipFamily)
				.Select(otp => otp.Id)
				.ToArray();

		public override OtpId UnknownDefaultOtpId => OtpId.NY3PATMCU1xV1;

		public override bool IsSelectMultiOtp => true;

        public override bool UseOtpConfigFile(Otp otp)
        {
            return false;
        }
    }
}
