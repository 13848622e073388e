/*
 * NY3WA pair whose view, like the NY3MA one, always reports OTP support and serves EV images only
 * from RevD on. It builds its own OTP support list from the NY3WA mask bodies and matching past
 * NY3 OTP bodies. OTP images for NY3WA050 and NY3WA040 are refused on RevA. After modification the
 * small-body check runs, then the mode-switch check, which applies only when the chip series is
 * NY3WA.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    public class NY3WABinFile : NY3BinFile
    {
        public NY3WABinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
            : base(binFileInfo, product, version)
        {
        }
    }

    internal class NY3WAViewBinFile : NY3BViewBinFile
    {
        internal NY3WAViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
        }

        public override bool IsSupportOtp { get { return true; } }

        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            if (id != EvId.EV) return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB);
            // Older revisions get the same code as a wrong EV id, before any data is read.
            if (revision < ChipRevision.RevD) return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB);
            SetEvBufferFromRawData();
            if (EvBuffer == null) return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);

            absEvModify modify = GetEvModify(id, revision, config);
            modify.Execute();

            return new BinBufferResult(modify.EvBuffer);
        }

        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            List<OtpId> otpIdList = new List<OtpId>();
            List<Otp> baseOtpList = new List<Otp>();
            // The sub-bodies of every NY3WA mask body form the base list, and otpIdList keeps each
            // id once.
            foreach (Otp body in OtpManager.GetBodies(ChipFamily.NY3WA_MASK))
                baseOtpList.AddRange(OtpManager.GetBodies(body.Id));
            foreach (Otp otpBody in baseOtpList)
            {
                if (!otpIdList.Contains(otpBody.Id))
                    otpIdList.Add(otpBody.Id);
            }

            // From each past NY3 OTP group not yet listed, the first sub-body that matches a base
            // body in generation, ROM size and both chip ids is added. Its own id is used, and the
            // group's search then stops.
            foreach (Otp otpBody in OtpManager.GetBodies(ChipFamily.PAST_NY3_OTP))
            {
                if (otpIdList.Contains(otpBody.Id))
                    continue;
                foreach (Otp subOtp in OtpManager.GetBodies(otpBody.Id))
                {
                    Otp localOtp = subOtp;
                    if (baseOtpList.Any(baseOtp => localOtp.Generation == baseOtp.Generation && localOtp.RomSizeInByte == baseOtp.RomSizeInByte && localOtp.ChipId0 == baseOtp.ChipId0 && localOtp.ChipId1 == baseOtp.ChipId1))
                    {
                        otpIdList.Add(subOtp.Id);
                        break;
                    }
                }
            }
            if (!otpIdList.Contains(id))
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", id.GetDescription() ?? "" } });
            if (OtpBuffer == null) return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
            // This comes before the ROM size check, so those two bodies on RevA report
            // OTP_NOT_SUPPORT even when the image is too large.
            if (new[] { OtpId.NY3WA050, OtpId.NY3WA040 }.Any(otpid => otpid == id) && revision == ChipRevision.RevA) return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", id.GetDescription() ?? "" } });
            if (OtpManager.GetBody(id, revision).RomSizeInByte < OtpBuffer.Length)
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);

            absOtpModify modify = GetOtpModify(id, revision, config);
            modify.Execute();

            // The first failing check decides the result.
            BinBufferResult result = VerifiySmallBody(modify, id);
            if (!result.Ok) return result;
            result = VerifiyModeSwitch(modify);
            if (!result.Ok) return result;

            return new BinBufferResult(modify.OtpBuffer);
        }

        /// <summary>
        /// Chips of other series built on this view skip the mode-switch check.
        /// </summary>
        protected override bool VerifiyMinBody { get { return Chip.ChipSeries == ChipSeries.NY3WA; } }
    }

}
