/*
 * Describes an NY3M bin file. Flash size is picked from the NY3 EV buffer, the OTP recommendation
 * comes from the bin file manager, and a fixed list of seven OTPs is offered for selection.
 * ShowLvrQuestion decides whether to ask the user about the low-voltage reset setting.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.Util;
using OptionValues = Quaneno.Bin.Core.Options;
using System.Linq;
using System;

namespace Quaneno.QWriter.Core
{
	class NY3MBinFile : absBinFile
	{
		public NY3MBinFile(IBinFile binFile, string filePath) : base(binFile, filePath)
		{
		}

		public override string RecommendedFDB
		{
			get
			{
				BinBufferResult bufferResult = BinFile.GetEvBuffer(EvId.NY3, new WriterConfigData(BinFile));
				if (bufferResult.Ok)
				{
					long length = bufferResult.Buffer.Length;					
					// Sizes in megabits: 2 holds 262,144 bytes. A 300,000-byte buffer gives "-04",
					// and anything over 1,048,576 bytes gives "N/A".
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

		public override bool HasRecommendedIC => BinFileManager.RecommendedOtp(BinFile) != OtpId.Unknown;

		public override bool SupportTrimSetting => true;

		public override OtpId[] SupportOtpList => new[]
		{
			OtpId.NY3TMCU3xV0,
			OtpId.NY3DMCU3xV0,
			OtpId.NY3TMCU1xV1,
			OtpId.NY3DMCU1xV1,
			OtpId.NY3TMCU2xV1,
			OtpId.NY3DMCU1xV2,
			OtpId.NY3DMCU2xV1
		};		

		public override OtpId UnknownDefaultOtpId => OtpId.NY3TMCU1xV1;

		public override bool IsSelectMultiOtp => true;

        public override bool UseOtpConfigFile(Otp otp)
        {
            return false;
        }

		/// <summary>
		/// Asks only for NY3LowEnd OTPs without a Pull connection whose single VDD option is 2.2,
		/// 2.3 or 2.4 V, and returns that voltage. Every other case returns false with Unknown.
		/// </summary>
		public override Tuple<bool, OptionValues.VoltageType> ShowLvrQuestion(Otp otp)
		{
			if (otp.Generation != ChipGeneration.NY3LowEnd)
			{
				return new Tuple<bool, OptionValues.VoltageType>(false, OptionValues.VoltageType.Unknown);
			}

			if (TryGetOption(OptionItem.Connection, out Option<SwitchType> connectionOp) &&
                connectionOp.Value == SwitchType.Pull)
			{
				return new Tuple<bool, OptionValues.VoltageType>(false, OptionValues.VoltageType.Unknown);
			}

            // A file lacking the SingleVdd option gets no question.
            if (!TryGetOption(OptionItem.SingleVdd, out Option<VoltageType> voltageOp))
            {
                return new Tuple<bool, OptionValues.VoltageType>(false, OptionValues.VoltageType.Unknown);
            }

            VoltageType voltage = voltageOp.Value;

			switch (voltage)
			{
				case VoltageType.V2_2:
				case VoltageType.V2_3:
				case VoltageType.V2_4:
					return new Tuple<bool, OptionValues.VoltageType>(true , voltageOp.Value);
				default:
					return new Tuple<bool, OptionValues.VoltageType>(false, OptionValues.VoltageType.Unknown);
			}
		}
	}
}
