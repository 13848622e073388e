/*
 * Checks whether a loaded NY8 OTP image can be rebuilt for a requested OTP id and chip revision,
 * and converts config-block data into options for that check. SetOtpBuffer wraps raw bytes using
 * the OTP body of the chip's own part number. GetOtpBuffer then runs a series of checks: it
 * verifies the target id, group membership, ROM size, a check-bit option and revision-specific
 * option limits. The first failing check returns an error-coded result, with text parameters where
 * they apply; if all pass, it runs the modifier from GetOtpModify. GetOtpBuffer returns
 * NO_OTP_DATA while OtpBuffer is still null.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class NY8BSecondViewBinFile : AbstractNY8ViewBinFile
    {
        public NY8BSecondViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
        }
        public override void SetOtpBuffer(ByteBuffer buffer)
        {
            // The body is looked up from the chip's current OTP part number, not from any target
            // chosen later in GetOtpBuffer.
            this.OtpBuffer = new NY8OtpBuffer(buffer, this.Chip.OtpPN, Quaneno.Core.OtpManager.GetBody(this.Chip.OtpPN));
        }
        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // A null config or one that is not a ConfigData falls back to debug mode on, which
            // widens or narrows the groups GetGroupEx returns.
            var debugMode = (config as ConfigData)?.DebugMode ?? true;
            // Only the four option-size ids pass; any other id is rejected before the buffer is
            // even looked at.
            if (new[] { OtpId.Option_Size, OtpId.Option_Size_R2B, OtpId.Option_Size_ROD, OtpId.Option_Size_ROKG }.All(otpid => otpid != id))
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", id.GetDescription() ?? "" } });
            }
            if (this.OtpBuffer == null)
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);

            if (!Quaneno.Core.OtpManager.GetGroupEx(id, debugMode).Contains(this.Chip.OtpPN))
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", id.GetDescription() ?? "" } });
            }

            var targetOtp = Quaneno.Core.OtpManager.GetBody(id, revision);
            // The buffer length minus 64 is compared with the target ROM size, so a 4160-byte
            // buffer matches a 4096-byte ROM.
            if (targetOtp.RomSizeInByte != this.OtpBuffer.Length - 64)
            {
                // A size mismatch is tolerated only when the chip is in the target's group and the
                // target ROM is larger than the buffer's ROM part.
                if (!Quaneno.Core.OtpManager.GetGroupEx(targetOtp.Id, debugMode).Contains(this.Chip.OtpPN) || targetOtp.RomSizeInByte < this.OtpBuffer.Length - 64)
                {
                    return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);
                }
            }
            // A missing CheckBit option fails the same way as a wrong value.
            if (!this.TryGetOption(OptionItem.CheckBit, out Option<byte> checkbit) || checkbit.Value != 0x49)
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_OTP_OLD_BIN_FILE);

            // Targets in the Option_Size group at revision zero or below refuse bins that have
            // NewFunction enabled.
            if (Quaneno.Core.OtpManager.GetRealSameGroup(OtpId.Option_Size).Contains(id) && (int)revision <= 0 && this.TryGetOption(OptionItem.NewFunction, out Option<SwitchType> newFunc) && newFunc.Value == SwitchType.Enable)
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", id.GetDescription() ?? "" } });
            }
            // On R1, targets in the Option_Size_ROKG group reject certain option settings; each
            // option that is absent skips its own check.
            if (Quaneno.Core.OtpManager.GetRealSameGroup(OtpId.Option_Size_ROKG).Contains(id) && revision == ChipRevision.R1)
            {
                if (this.TryGetOption(OptionItem.LvrSetting, out Option<LvrSettingType> LvrSet) && LvrSet.Value != LvrSettingType.AlwaysOn)
                {
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION, new Dictionary<string, string> { { "OTP_ID", id.GetDescription() }, { "OPTION_NAME", OptionItem.LvrSetting.GetDescription() }, { "SELECT_OPTION", LvrSet.Value.GetDescription() } });
                }
                if (this.TryGetOption(OptionItem.LVR, out Option<VoltageType> lvrVoltage) && new[] { VoltageType.V36 }.Any(item => item == lvrVoltage.Value))
                {
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION, new Dictionary<string, string> { { "OTP_ID", id.GetDescription() }, { "OPTION_NAME", "LVR Voltage" }, { "SELECT_OPTION", lvrVoltage.Text } });
                }
                if (this.TryGetOption(OptionItem.HighOscillatorFrequency, out Option<OscillatorType> hosc) &&
                    this.TryGetOption(OptionItem.OscillatorClock, out Option<OscillatorClockType> ioscClk) &&
                    this.TryGetOption(OptionItem.InstructionClock, out Option<InstructionClockType> instClk))
                {
                    // Only this exact combination of three settings is rejected; if any of the
                    // three options is missing, the check is skipped.
                    if (hosc.Value == OscillatorType.I_HRC && ioscClk.Value == OscillatorClockType.M24 && instClk.Value == InstructionClockType.T2)
                    {
                        return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_TWO_FUNCTION, new Dictionary<string, string> { { "OTP_ID", id.GetDescription() }, { "OPTION_NAME_0", OptionItem.InstructionClock.GetDescription() }, { "SELECT_OPTION_0", instClk.Text }, { "OPTION_NAME_1", "High IRC Frequency" }, { "SELECT_OPTION_1", ioscClk.Text } });
                    }
                }

            }
            // Reached only after every check has passed.
            var otpModify = GetOtpModify(id, revision, config);
            otpModify.Execute();
            return new BinBufferResult(otpModify.OtpBuffer);
        }
        internal bool Convert(QuanenoRiffNY8ConfigBlockInfo configBlockInfo)
        {
            try
            {
                // The base options must be filled first; if the base conversion fails, nothing is
                // added here.
                if (!base.Convert(configBlockInfo))
                    return false;

                this.Option.Add(OptionItem.ExternalOscillatorClock, new Option<OscillatorClockType>(configBlockInfo.ExternalOscillatorClock, QuanenoRiffNY8ConfigBlockInfo.OscillatorClockConverter.ConvertSerialize(configBlockInfo.ExternalOscillatorClock)));
                this.Option.Add(OptionItem.NewFunction, new Option<SwitchType>(configBlockInfo.NewFunction ? SwitchType.Enable : SwitchType.Disable, configBlockInfo.NewFunction ? 1 : 0));
                var genConfig = configBlockInfo.GenerateConfigBlockConvertConfigure as NY8ConfigBlockConvertConfig;
                // The numeric value is 1 when the history list has entries, otherwise 0. If the
                // generate config is not an NY8ConfigBlockConvertConfig, genConfig is null and the
                // catch returns false.
                this.Option.Add(OptionItem.CompatibleBackBin, new Option<List<Tuple<MaskRomId, MaskRomId>>>(genConfig.CompatibleBodyHistory, genConfig.CompatibleBodyHistory.Count == 0 ? 0 : 1));
                return true;
            }
            catch
            {
                return false;
            }
        }
        public override bool IsSupportRollingCode => true;
    }
}
