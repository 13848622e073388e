/*
 * Adapts an NX1 bin file for the writer: it works out the recommended flash size and OTP from the
 * file's buffers, and builds the OTP and revision choices the user can pick. For MCP parts, both
 * GetOtpBuffer overloads also require that the SPI flash image embedded in the file parses as a
 * bin file and yields an OTP buffer for the same id. Body turns an OTP into the label used in
 * royalty warnings and buffer errors. LimitedDownload steers both Body and SupportOtpList.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.Util;
using OptionValues = Quaneno.Bin.Core.Options;

namespace Quaneno.QWriter.Core
{
	class NX1BinFile : absBinFile
	{
		#region Constructors

		public NX1BinFile(IBinFile binFile, string filePath) : base(binFile, filePath)
		{
		}

		#endregion

		#region Properties

		public override bool IsMcp => OtpManager.GetBody(BinFile.Chip.OtpPN).IsMCP;

		public override string RecommendedFDB
		{
			get
			{
				// A SPI flash pack file is sized by its embedded SPI flash raw data; any other
				// file is sized by its default EV buffer.
				BinBufferResult bufferResult = IsSpiFlashPackFile ? BinFile.GetRawData(RawDataType.SpiFlash) : BinFile.GetEvBuffer(EvId.Default, new WriterConfigData(BinFile));
				if (bufferResult.Ok)
				{
					long length = bufferResult.Buffer.Length;
					if (IsSpiFlashPackFile)
					{
						// Pack files are measured 8192 bytes larger, so an image just under a size
						// limit moves up one size.
						length += 8192;
					}
					// Picks the smallest size in megabits whose byte count (M*1024*1024/8) holds
					// the length. 64 gives 8,388,608 bytes, so a 9,000,000-byte buffer yields the
					// suffix 128.
					foreach (int flashSizeM in new[] { 64, 128, 256 }
							.Select(flashSizeM => new { flashSizeM, flashSizeByte = flashSizeM * 1024 * 1024 / 8 })
							.Where(e => length <= e.flashSizeByte)
							.Select(e => e.flashSizeM))
					{
						return $"{BaseRecommendedFDB}-{flashSizeM:00}";
					}
				}
				// Reached when the buffer fails or exceeds 33,554,432 bytes, the 256 Mbit limit.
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

		public override bool SupportTrimVdd => false;

		protected override bool SupportSpiFlashPackBin => true;

		public override OtpId UnknownDefaultOtpId => OtpId.NX1TMx2AV6;

		public override Tuple<bool, string> FreeSampleMessage => new Tuple<bool, string>(true, MessageTable.CyberonVrNotice);

		#endregion

		#region Methods

		/// <summary>
		/// The base buffer is built first. For an MCP part, only a failed embedded-image check
		/// replaces it; on success the base buffer is returned and the embedded one is dropped.
		/// </summary>
		public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
		{
			BinBufferResult bufferResult = base.GetOtpBuffer(id, revision, config);

			Otp body = OtpManager.GetBody(id);
			if (body.IsMCP)
			{
				BinBufferResult otpBuffer = CheckOtpBuffer(body, id, config, revision);
				if (!otpBuffer.Ok) return otpBuffer;
			}

			return bufferResult;
		}

		public override BinBufferResult GetOtpBuffer(OtpId id, IConfigData config)
		{
			BinBufferResult bufferResult = base.GetOtpBuffer(id, config);

			Otp body = OtpManager.GetBody(id);
			if (body.IsMCP)
			{
				BinBufferResult otpBuffer = CheckOtpBuffer(body, id, config);
				if (!otpBuffer.Ok) return otpBuffer;
			}

			return bufferResult;
		}

		/// <summary>
		/// Reads the SPI flash raw data in memory as a bin file and asks it for the OTP buffer.
		/// Every failure along the way becomes InvalidBuffer, so the inner error code is lost.
		/// </summary>
		private BinBufferResult CheckOtpBuffer(Otp otp, OtpId id, IConfigData config, ChipRevision revision = ChipRevision.All)
		{
			BinBufferResult result = GetRawData(RawDataType.SpiFlash);
			if (!result.Ok)
			{
				return new BinBufferResult(BinBufferErrorCode.InvalidBuffer);
			}

			using (var binStream = new MemoryStream(result.Buffer.ToArray()))
			{
				BinFileResult fileResult = BinFileManager.Read(binStream, true);
				if (!fileResult.IsReadOk)
				{
					return new BinBufferResult(BinBufferErrorCode.InvalidBuffer);
				}

				// ChipRevision.All marks the revision-free call, so passing All never reaches the
				// revision overload.
				result = revision == ChipRevision.All ? fileResult.BinFile.GetOtpBuffer(id, config) : fileResult.BinFile.GetOtpBuffer(id, revision, config);
				if (!result.Ok)
				{
					return new BinBufferResult(BinBufferErrorCode.InvalidBuffer);
				}
			}

			return result;
		}

		/// <summary>
		/// Item1 is true only when a check-box warning should be shown, and the first matching
		/// check decides. A remind date of today suppresses the warning, the NX1TMx2V6 group and
		/// NX1TMx2AV6 are exempt, and a missing or non-16 MHz UART baud rate warns. Last, a missing
		/// MCLK delay, or one other than 100 or 25 ms, warns only for revision A or earlier.
		/// </summary>
		public override Tuple<bool, FdbPreviewResult> FdbWarningMessage(Ev ev, DateTime remindDate)
		{
			// DateTime.Compare matches ticks, so a remind date with a time of day never equals
			// Today.
			if (DateTime.Compare(remindDate, DateTime.Today) == 0)
			{
				return new Tuple<bool, FdbPreviewResult>(false, new FdbPreviewResult(PreviewResultType.Ok, string.Empty, ev, ""));
			}
			if (OtpManager.GetGroupEx(OtpId.NX1TMx2V6, false).Contains(BinFile.Chip.OtpPN) || BinFile.Chip.OtpPN == OtpId.NX1TMx2AV6)
			{
				return new Tuple<bool, FdbPreviewResult>(false, new FdbPreviewResult(PreviewResultType.Ok, string.Empty, ev, ""));
			}
			if (!BinFile.TryGetOption(OptionItem.UartBaudRate, out Option<FrequencyType> baudRateOpt) || baudRateOpt.Value != FrequencyType.F16MHZ)
			{
				return new Tuple<bool, FdbPreviewResult>(true, new FdbPreviewResult(PreviewResultType.WarningWithCheck, MessageTable.NX1FDBWarning, ev, MessageTable.DontShowToday));
			}
			if (!BinFile.TryGetOption(OptionItem.MclkDelayTime, out Option<TimeType> mclkDelayTimeOpt) || (mclkDelayTimeOpt.Value != TimeType.T100MS && mclkDelayTimeOpt.Value != TimeType.T25MS))
			{
				if (ev.Revision <= ChipRevision.A)
				{
					return new Tuple<bool, FdbPreviewResult>(true, new FdbPreviewResult(PreviewResultType.WarningWithCheck, MessageTable.NX1FDBWarning, ev, MessageTable.DontShowToday));
				}
			}
			return new Tuple<bool, FdbPreviewResult>(false, new FdbPreviewResult(PreviewResultType.Ok, string.Empty, ev, ""));
		}

		/// <summary>
		/// The second item is true on every path. Licensed files, and files whose license count
		/// equals the target chip's, get an empty message; all others get the royalty warning
		/// naming the Body label.
		/// </summary>
		public override Tuple<string, bool> ShowOtpWarningMessage(Otp targetOtp)
		{
			if (IsLicense)
			{
				return new Tuple<string, bool>(string.Empty, true);
			}
			var chipLicenseList = BinFileUtility.ChipLicenseList(targetOtp);
			if (BinFileUtility.LicenseList(this).Count == chipLicenseList.Count)
			{
				return new Tuple<string, bool>(string.Empty, true);
			}
			return new Tuple<string, bool>(string.Format(MessageTable.VrRoyaltyWarning, Body(targetOtp)), true);
		}

		/// <summary>
		/// Each later test overwrites the label, so an OTP matching several groups gets the label
		/// of the last matching branch.
		/// </summary>
		private static string Body(Otp targetOtp)
		{
			string body = targetOtp.Id.GetDescription();
			if (targetOtp.Id == OtpId.NX1TMx2V6 && targetOtp.Revision >= ChipRevision.AV6)
			{
				body = OtpId.NX1TMx2V6.GetDescription() + " " + MessageTable.VrRoyaltyPaid;
			}
			if (OtpManager.GetGroupEx(targetOtp.Id, false).Contains(OtpId.NX1TMx2xV6))
			{
				body = "NX11M2xA";
			}
			if (OtpManager.GetGroupEx(targetOtp.Id, false).Contains(OtpId.NX1MCPU2xV6))
			{
				body = targetOtp.Supports(OtpMarkup.AF16x1T5x003) ? "NX12M5xA" : "NX13M5xA";
			}
			if (OtpManager.GetGroupEx(targetOtp.Id, false).Contains(OtpId.NX1MCPU2xV6Fm6))
			{
				body = LimitedDownload.Contains(targetOtp.Id) ?
					(targetOtp.Supports(OtpMarkup.AF16x1T5x003) ? "NX12FM6xA" : "NX13FM6xA") :
					(targetOtp.Supports(OtpMarkup.AF16x1T5x003) ? "NX12FM5xA" : "NX13FM5xA");
			}

			return body;
		}

		/// <summary>
		/// -1 marks a chip with no OTP or mask part number, as in Chip.
		/// </summary>
		internal const OtpId OtpIdNull = (OtpId)(-1);

		/// <summary>
		/// Mask ROM counterpart of OtpIdNull with the same -1 value.
		/// </summary>
		internal const MaskRomId MaskIdNull = (MaskRomId)(-1);

		#region 多 OTP 檔配置

		/// <summary>
		/// Ids here use GetGroup with the true flag in SupportOtpList and get the FM6 labels in
		/// Body.
		/// </summary>
		private static readonly List<OtpId> LimitedDownload = new List<OtpId>
		{
			OtpId.NX1MCPU2xV6Fm6U8802,
			OtpId.NX1MCPU2xV6Fm6U8803,
			OtpId.NX1MCPU2xV6Fm6U8804,
			OtpId.NX1MCPU3xV6Fm6U8806,
			OtpId.NX1MCPU2xV6Fm6U8805,
			OtpId.NX1MCPU3xV6Fm6U8807
		};

		public override bool IsSelectMultiOtp => SupportOtpList.Length > 1;

		public override bool SupportOtpRevisionSelect => OtpManager.GetGroupEx(OtpId.NX1TMx2V6, false).Contains(Chip.OtpPN) ||
		                                                OtpManager.GetGroupEx(OtpId.NX1MCPU2xV6, false).Contains(Chip.OtpPN) ||
		                                                OtpManager.GetGroupEx(OtpId.NX1MCPU2xV6Fm6, false).Contains(Chip.OtpPN);

		public override Dictionary<Otp, string> SupportOtpRevisionList
		{
			get
			{
				// Gives three entries: V6, royalty-paid AV6 (the default body if it is already AV6
				// or later, else the AV6 revision), and V7.
				if (OtpManager.GetGroupEx(OtpId.NX1TMx2V6, false).Contains(Chip.OtpPN))
				{
					var otp = OtpManager.GetBody(OtpId.NX1TMx2V6);
					return new Dictionary<Otp, string>
					{
						{ OtpManager.GetBody(OtpId.NX1TMx2V6,ChipRevision.V6),OtpId.NX1TMx2V6.GetDescription()??"" },
						{ otp.Revision>=ChipRevision.AV6?otp:OtpManager.GetBody(OtpId.NX1TMx2V6,ChipRevision.AV6),OtpId.NX1TMx2V6.GetDescription()+" "+MessageTable.VrRoyaltyPaid },
						{ OtpManager.GetBody(OtpId.NX1TMx2V7),OtpId.NX1TMx2V7.GetDescription()??"" }
					};
				}
				if (OtpManager.GetGroupEx(OtpId.NX1MCPU2xV6, false).Contains(Chip.OtpPN) || OtpManager.GetGroupEx(OtpId.NX1MCPU2xV6Fm6, false).Contains(Chip.OtpPN))
				{
					// Looked up by the description string; an Unknown result falls through to the
					// single-entry fallback.
					Otp baseOtp = OtpManager.GetBody(BaseRecommendedOTP);
					if (baseOtp.Id != OtpId.Unknown)
					{
						// For the MCPU2xV6 group, the recommended body fills the slot matching its
						// markup support, and the other slot takes a fixed body. The FM6 group
						// below gets four fixed bodies regardless.
						bool temp = baseOtp.Supports(OtpMarkup.AF16x1T5x003);
						if (OtpManager.GetGroupEx(OtpId.NX1MCPU2xV6, false).Contains(Chip.OtpPN))
						{
							return new Dictionary<Otp, string>()
							{
								{ temp ? baseOtp : OtpManager.GetBody(OtpId.NX1MCPU2x3V6), "NX12M5xA" },
								{ !temp ? baseOtp : OtpManager.GetBody(OtpId.NX1MCPU2x2V6), "NX13M5xA" }
							};
						}
						if (OtpManager.GetGroupEx(OtpId.NX1MCPU2xV6Fm6, false).Contains(Chip.OtpPN))
						{
							return new Dictionary<Otp, string>
							{
								{ OtpManager.GetBody(OtpId.NX1MCPU2x3V6Fm6), "NX12FM5xA" },
								{ OtpManager.GetBody(OtpId.NX1MCPU2x2V6Fm6), "NX13FM5xA" },
								{ OtpManager.GetBody(OtpId.NX1MCPU2xV6Fm6U8805), "NX12FM6xA" },
								{ OtpManager.GetBody(OtpId.NX1MCPU3xV6Fm6U8807), "NX13FM6xA" }
							};
						}
					}
				}
				return new Dictionary<Otp, string> { { OtpManager.GetBody(BaseRecommendedOTP), BaseRecommendedOTP ?? "" } };
			}
		}

		public override OtpId[] SupportOtpList
		{
			get
			{
				// LimitedDownload ids skip the MCP markup and count checks below.
				if (LimitedDownload.Contains(Chip.OtpPN))
				{
					return GetGroup(Chip.OtpPN, true).ToArray();
				}

				List<OtpId> otps = GetGroup(Chip.OtpPN, false);

				if (IsMcp)
				{
					// An MCP group whose members all support, or all lack, the markup offers no
					// choice and yields an empty list.
					if (otps.All(otp => OtpManager.GetBody(otp).Supports(OtpMarkup.AF16x1T5x003)) ||
					    otps.All(otp => !OtpManager.GetBody(otp).Supports(OtpMarkup.AF16x1T5x003)))
					{
						return new OtpId[0];
					}
				}

				// A group of one also yields an empty list, which keeps IsSelectMultiOtp false.
				return otps.Count > 1 ? otps.ToArray() : new OtpId[0];
			}
		}

		/// <summary>
		/// Replaces the OTP's description in the base message with its Body label.
		/// </summary>
		public override string BufferErrorMessage(BinBufferResult bufferResult, Otp otp)
		{
			return base.BufferErrorMessage(bufferResult, otp).Replace(otp.Id.GetDescription(), Body(otp));
		}

		#endregion

		#endregion
	}
}
