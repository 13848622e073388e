/*
 * NY3MA pair whose view always reports OTP support and serves EV images only from RevD on. It
 * decides OTP support from its own list: every body under the NY3MA mask bodies, plus one matching
 * body from each past NY3 OTP group. Accepted OTP images are modified, then pass the mode-switch
 * check (always on here) and the table-random check. The fourth- and fifth-generation checks are
 * not run for this view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    public class NY3MABinFile : NY3BinFile
    {
        public NY3MABinFile(BinFileInfo binFileInfo, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
            : base(binFileInfo, product, version)
        {
        }
    }
    
    internal class NY3MAViewBinFile : NY3BViewBinFile
    {
        internal NY3MAViewBinFile(absNY3PastBinFileReader binFileReader)
            : base(binFileReader)
        {
        }

        internal NY3MAViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
        }

        public override bool IsSupportOtp
        {
            get { return true; }
        }

        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            if (id != EvId.EV) return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB);
            // Revisions before RevD are refused with the same code as a wrong EV id, before any
            // data is read.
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
            // The base list holds the sub-bodies of every NY3MA mask body. Duplicates are dropped
            // when ids are copied into otpIdList.
            foreach (Otp body in OtpManager.GetBodies(ChipFamily.NY3MA_MASK))
                baseOtpList.AddRange(OtpManager.GetBodies(body.Id));
            foreach (Otp otpBody in baseOtpList)
            {
                if (!otpIdList.Contains(otpBody.Id))
                    otpIdList.Add(otpBody.Id);
            }
            // A past body already in the list is skipped. Otherwise, its first sub-body that
            // matches a base body in generation, ROM size and both chip ids is added, and the
            // search in that group stops.
            foreach (Otp otpBody in OtpManager.GetBodies(ChipFamily.PAST_NY3_OTP))
            {
                if (otpIdList.Contains(otpBody.Id))
                    continue;
                foreach (Otp subOtp in OtpManager.GetBodies(otpBody.Id))
                {
                    Otp localOtp = subOtp;
                    if (baseOtpList.Any(baseOtp => localOtp.Generation == baseOtp.Generation && localOtp.RomSizeInByte == baseOtp.RomSizeInByte && localOtp.ChipId0 == baseOtp.ChipId0 && localOtp.ChipId1 == baseOtp.ChipId1))
                    {
                        // The matching sub-body's id is added, not the past body's own id.
                        otpIdList.Add(subOtp.Id);
                        break;
                    }
                }
            }
            if (!otpIdList.Contains(id))
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", id.GetDescription() ?? "" } });
            if (OtpBuffer == null) return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
            // ROM size is taken for the requested revision; an image that fits exactly passes.
            if (OtpManager.GetBody(id, revision).RomSizeInByte < OtpBuffer.Length)
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);

            absOtpModify modify = GetOtpModify(id, revision, config);
            modify.Execute();

            BinBufferResult result = VerifiyModeSwitch(modify);
            if (!result.Ok) return result;
            result = VerifiyTableRandom(modify, id);
            if (!result.Ok) return result;

            return new BinBufferResult(modify.OtpBuffer);
        }
        
        protected override bool VerifiyMinBody { get { return true; } }
    }
}
