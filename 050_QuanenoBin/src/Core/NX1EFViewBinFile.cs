/*
 * Serves EV and OTP buffers for a bin file view, checking each request against the chip, options,
 * licences and revision before returning data. GetEvBuffer either hands All and Program
 * configurations to GetOtpBuffer or runs an EV modify service. GetOtpBuffer runs an OTP modify
 * service and then checks its result for compatibility. SetOtpBuffer wraps raw data in an
 * NX1EFOtpBuffer tied to the chip's OTP part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    internal class NX1EFViewBinFile : NX1ViewBinFile
    {
        public NX1EFViewBinFile(BinFileReader binFileReader) : base(binFileReader) { }

        /// <summary>
        /// On a little-endian platform, the bytes at 0x5F8 to 0x5FA are read with a zero top byte.
        /// If all three are 0xFF, the value is 0xFFFFFF and the result is true. A null OtpBuffer
        /// gives false.
        /// </summary>
        public override bool IsSupportRollingCode => this.OtpBuffer == null ? false : BitConverter.ToUInt32(new byte[] { OtpBuffer[0x5F8], OtpBuffer[0x5F9], OtpBuffer[0x5FA], 0x00 }, 0) == 0xFFFFFF;
        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            // The EV id must have the same description as the chip's OTP part; otherwise no buffer
            // is built.
            if (id.GetDescription() != this.Chip.OtpPN.GetDescription())
            {
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB);
            }

            if (EvBuffer == null)
            {
                SetEvBuffer((ByteBuffer)GetRawData(RawDataType.Ev).Buffer);
            }

            // A config that is null or not an NX configuration becomes a Program configuration,
            // which sends the request down the OTP path below.
            var nxConfig = (config as NX_AbstractConfig) ?? new NX_ProgramConfig();
            var ev = EvManager.GetLatestEv(id);

            if (!ev.IsOtp)
            {
                return new BinBufferResult(BinBufferErrorCode.NO_EV_DATA);
            }

            if (new[] { NXConfigType.All, NXConfigType.Program }.Any(type => type == nxConfig.ConfigType))
            {
                return this.GetOtpBuffer(ev.Otp.Id, revision, nxConfig);
            }

            var service = GetEvModify(id, revision, nxConfig);

            service.Execute();

            if (service.EvBuffer.Length == 0)
            {
                return new BinBufferResult(BinBufferErrorCode.NO_EV_DATA);
            }

            return new BinBufferResult((IBuffer)service.EvBuffer);
        }

        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // The checks run in a fixed order and return the first failure: family, group, check
            // bit, licences, OTP data, size, then revision, speaker and feature rules. The debug
            // flag is passed to GetGroupEx.
            bool debug = (config as ConfigData)?.DebugMode ?? false;

            if (OtpManager.GetBodies(ChipFamily.NX13).All(otp => otp.Id != id))
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", id.GetDescription() ?? "" } });
            }

            if (!OtpManager.GetGroupEx(id, debug).Contains(this.Chip.OtpPN))
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", id.GetDescription() ?? "" } });
            }

            if (!this.TryGetOption(OptionItem.CheckBit, out Option<byte> option) || option.Value != 0x2A)
            {
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_OTP_OLD_BIN_FILE);
            }

            var targetOtp = OtpManager.GetBody(id, revision);

            var result = VerifyLicenses(targetOtp, id);

            if (!result.Ok)
            {
                return result;
            }

            if (this.OtpBuffer == null)
            {
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
            }

            // The modify service runs before the size and compatibility checks, so those checks
            // judge the modified buffer rather than the raw one.
            var service = GetOtpModify(id, revision, config);

            service.Execute();

            if (service.OtpBuffer.Length > targetOtp.RomWithNvrSize)
            {
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);
            }

            if (OtpManager.GetRealSameGroup(id).Contains(OtpId.ANAT8905AV1C))
            {
                // A missing version counts as 0. A version of 1 or lower needs a revision at or
                // below A, and a higher version needs a revision above A, so version 2 with
                // revision A is refused.
                var configurationVersion = this.TryGetOption(OptionItem.Configuration_Version, out Option<int> version) ? version.Value : 0;

                if (configurationVersion <= 1 && revision > ChipRevision.A || configurationVersion > 1 && revision <= ChipRevision.A)
                {
                    return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", id.GetDescription() } });
                }
            }

            if (!this.TryGetOption(OptionItem.Speaker, out Option<SpeakerImpedance> impedance) || impedance.Value == SpeakerImpedance.Undefinition)
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", id.GetDescription() } });
            }

            // The request is refused only when all of these hold: the id shares a group with
            // either listed part, the revision is at or below A, and LVRHaltMode exists and is
            // Disabled.
            if (new[] { OtpId.ANAT904X, OtpId.ANAT8939X }.Any(otp => OtpManager.GetRealSameGroup(id).Contains(otp)) && revision <= ChipRevision.A && this.TryGetOption(OptionItem.LVRHaltMode, out Option<SwitchType> haltMode) && haltMode.Value == SwitchType.Disabled)
            {
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION, new Dictionary<string, string> {{"OTP_ID", id.GetDescription() }, {"OPTION_NAME", OptionItem.LVRHaltMode.GetDescription() }, {"SELECT_OPTION", haltMode.Value.GetDescription() } });
            }

            // When the target supports FDBDigitalMode but the chip's own OTP part does not,
            // OTP_SERIES is set to one of two series strings. The choice depends on whether the
            // target's mask ROM body supports the mode in hardware.
            if (!OtpManager.GetBody(this.Chip.OtpPN).Supports(OtpFunction.FDBDigitalMode) && targetOtp.Supports(OtpFunction.FDBDigitalMode))
            {
                var body = MaskRomManager.GetBody(targetOtp.Id.GetDescription());

                return new BinBufferResult(BinBufferErrorCode.COMPATIBILITY_ISSUE, new Dictionary<string, string> { { "OTP_SERIES", body.Supports(HardwareFunction.FDBDigitalMode) ? "NX12FM5xA" : "NX13FM5xA" } });
            }

            return new BinBufferResult(service.OtpBuffer);
        }

        public override void SetOtpBuffer(ByteBuffer buffer)
        {
            this.OtpBuffer = new NX1EFOtpBuffer(buffer, this.Chip.OtpPN);
        }

        internal bool Convert(QuanenoRiffNX1FConfigBlockInfo configBlockInfo)
        {
            try
            {
                if (!this.Convert((QuanenoRiffAbstractConfigBlockInfo)configBlockInfo))
                {
                    return false;
                }

                // Comparison data is added only when it is present and non-empty, with its length
                // as the digital value. A failure here or in the base conversion returns false.
                if (configBlockInfo.ComparisonData != null && configBlockInfo.ComparisonData.Length > 0)
                {
                    this.Option.Add(OptionItem.VALNEBEX_ComparisonData, configBlockInfo.ComparisonData, configBlockInfo.ComparisonData.Length);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
