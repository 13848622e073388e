/*
 * Validates a requested OTP target against this bin file and, if every check passes, builds the
 * OTP buffer for it. GetOtpBuffer runs a fixed chain of guards in order: the OTP id must be
 * supported, OTP data must exist, the chip part must belong to the id's group, the ROM size must
 * match, and the check byte must fit. It then runs revision-specific option rules, each of which
 * can return an error result carrying the OTP id and, where relevant, the offending option. Only
 * when all guards pass is the modification plan from GetOtpModify executed. Convert runs the base
 * option conversion and then adds the chip-specific options that the OTP rules read back through
 * TryGetOption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Utils;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Util;
using InputVoltageLevel = Quaneno.Bin.Core.Options.InputVoltageLevel;

namespace Quaneno.Bin.Core
{
    /// <inheritdoc />
    /// <summary>
    ///     NY8A Bin File
    /// </summary>
    internal class NY8AViewBinFile : AbstractNY8ViewBinFile
    {
        /// <param name="binFileReader"></param>
        public NY8AViewBinFile(BinFileReader binFileReader) : base(binFileReader)
        {
        }

        /// <inheritdoc />
        /// <summary>
        ///     产生Otp Buffer
        /// </summary>
        /// <param name="otpId">Otp Id</param>
        /// <param name="revision">lot</param>
        /// <param name="config">config</param>
        /// <returns></returns>
        public override BinBufferResult GetOtpBuffer(OtpId otpId, ChipRevision revision, IConfigData config)
        {
            // 判断是否支持
            var debugModeSettings = config is ConfigData configData ? configData.DebugMode : true;
            // All(otpid => otpid != otpId) is true only when otpId is absent from this list, so
            // any id not listed is rejected before other checks run.
            if (new[]
            {
                OtpId.OtpId23, OtpId.OtpId33, OtpId.OtpId53, OtpId.OtpId0, OtpId.OtpId6, OtpId.OtpId4, OtpId.OtpId13, OtpId.OtpId19, OtpId.OtpId20, OtpId.OtpId26, OtpId.OtpId37, OtpId.OtpId45, OtpId.OtpId46, OtpId.OtpId47, OtpId.OtpId48, OtpId.OtpId42, OtpId.OtpId1, OtpId.OtpId7, OtpId.OtpId14, OtpId.OtpId21, OtpId.OtpId15, OtpId.OtpId17, OtpId.OtpId30, OtpId.OtpId51, OtpId.OtpId2, OtpId.OtpId25, OtpId.OtpId5
            }.All(otpid => otpid != otpId))
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT,
                    new Dictionary<string, string> {{"OTP_ID", otpId.GetDescription() ?? ""}});
            // Guarding here keeps the later OtpBuffer.Length access from running on null.
            if (OtpBuffer == null)
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
            // The part number of the loaded chip must be in the group returned for this id,
            // otherwise the id is reported as unsupported.
            if (!OtpManager.GetGroupEx(otpId, debugModeSettings).Contains(Chip.OtpPN))
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT,
                    new Dictionary<string, string> {{"OTP_ID", otpId.GetDescription() ?? ""}});
            // The buffer holds 32 bytes beyond the ROM body, so a 4096-byte ROM needs a 4128-byte
            // OtpBuffer. Any other length is rejected.
            if (OtpManager.GetBody(otpId, revision).RomSizeInByte != OtpBuffer.Length - 32)
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);
            // A bin file with no CheckBit option is treated as an old file that cannot match any
            // OTP.
            if (!TryGetOption(OptionItem.CheckBit, out Option<byte> checkBit))
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_OTP_OLD_BIN_FILE);

            // Chooses how strictly the check byte is compared, based on the exact OTP id rather
            // than its group.
            switch (otpId)
            {
                case OtpId.OtpId2:
                    // For OtpId2 the byte is only checked on revisions other than V0, so a V0
                    // request accepts any check byte.
                    if (revision != ChipRevision.V0 && checkBit.Value != 'I')
                        return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_OTP_OLD_BIN_FILE);
                    break;
                case OtpId.OtpId6:
                case OtpId.OtpId7:
                    // Clearing bit 2 before comparing lets both 'I' (0x49) and 0x4D ('M', which is
                    // 0x49 | 0x04) pass.
                    if ((checkBit.Value & ~0x04) != 'I')
                        return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_OTP_OLD_BIN_FILE);
                    break;
                // OtpId0 and OtpId1 accept any check byte.
                case OtpId.OtpId0:
                case OtpId.OtpId1:
                    break;
                default:
                    // Every other supported id needs the check byte to equal 'I' exactly.
                    if (checkBit.Value != 'I')
                        return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_OTP_OLD_BIN_FILE);
                    break;
            }

            // 判斷是否選擇version 4新功能或mapping新內容，需跳出提示
            if (new[]
            {
                Tuple.Create(OtpId.OtpId6, ChipRevision.V4), Tuple.Create(OtpId.OtpId13, ChipRevision.V4), Tuple.Create(OtpId.OtpId7, ChipRevision.V3)
            }.Any(tuple => OtpManager.GetRealSameGroup(tuple.Item1).Contains(otpId) && revision < tuple.Item2))
            {
                // Applies when the target shares a group with OtpId6 or OtpId13 below V4, or with
                // OtpId7 below V3. A configuration version of 4 or higher with a nonzero high
                // input level digital value is rejected.
                if (TryGetOption(OptionItem.Configuration_Version, out Option<int> configVersion) &&
                    TryGetOption(OptionItem.VoltageInputHighLevel, out Option<InputVoltageLevel> voltageInputHighLevel) &&
                    ((configVersion.Value >= 4) &&
                     voltageInputHighLevel.Digital != 0))
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION,
                        new Dictionary<string, string>
                        {
                            {"OTP_ID", otpId.GetDescription()}, {"OPTION_NAME", OptionItem.VoltageInputHighLevel.GetDescription()}, {"SELECT_OPTION", voltageInputHighLevel.Value.GetDescription()}
                        });
                // Repeats the same test for the low input level, reusing the same out variables.
                // The low level is only checked when the high-level test did not return.
                if (TryGetOption(OptionItem.Configuration_Version, out configVersion) &&
                    TryGetOption(OptionItem.VoltageInputLowLevel, out voltageInputHighLevel) &&
                    ((configVersion.Value >= 4) &&
                     voltageInputHighLevel.Digital != 0))
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION,
                        new Dictionary<string, string>
                        {
                            {"OTP_ID", otpId.GetDescription()}, {"OPTION_NAME", OptionItem.VoltageInputLowLevel.GetDescription()}, {"SELECT_OPTION", voltageInputHighLevel.Value.GetDescription()}
                        });
            }

            // 判斷是否選擇version 4新功能或mapping新內容，需跳出提示
            if (new[]
            {
                Tuple.Create(OtpId.OtpId7, ChipRevision.V1), Tuple.Create(OtpId.OtpId14, ChipRevision.V0)
            }.Any(tuple => OtpManager.GetRealSameGroup(tuple.Item1).Contains(otpId) && revision <= tuple.Item2))
            {
                // For targets grouped with OtpId7 at V1 or earlier, or with OtpId14 at V0, routing
                // PWM output to PB2 is rejected.
                if (TryGetOption(OptionItem.PwmOutputPin, out Option<PinType> pinTypeOption) && pinTypeOption.Value == PinType.PB2)
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION,
                        new Dictionary<string, string>
                        {
                            {"OTP_ID", otpId.GetDescription()}, {"OPTION_NAME", OptionItem.PwmOutputPin.GetDescription()}, {"SELECT_OPTION", BinFiles.PinNameConvert(pinTypeOption.Value)}
                        });
                // The same PB2 rule applies to the buzzer output pin. The PWM pin is checked
                // first, so it is the one reported when both use PB2.
                if (TryGetOption(OptionItem.BuzzerOutputPin, out pinTypeOption) && pinTypeOption.Value == PinType.PB2)
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION,
                        new Dictionary<string, string>
                        {
                            {"OTP_ID", otpId.GetDescription()}, {"OPTION_NAME", OptionItem.BuzzerOutputPin.GetDescription()}, {"SELECT_OPTION", BinFiles.PinNameConvert(pinTypeOption.Value)}
                        });
            }

            // L0之前的Ev沒有設置坑位
            if (OtpManager.GetRealSameGroup(OtpId.OtpId30).Contains(otpId) &&
                revision <= ChipRevision.V0 &&
                TryGetOption(OptionItem.HighOscillatorFrequency,
                    out Option<OscillatorType> highOscillatorFrequency))
            {
                // Defaults (M1, T4, Vdd LVR) are used for any option that is absent, so the rule
                // below still evaluates with partial options.
                OscillatorClockType mainClockOsc = OscillatorClockType.M1;
                var instruction = InstructionClockType.T4;
                // The main clock comes from OscillatorClock only for the internal I_HRC source,
                // and from External_OscillatorClock only for E_HXT.
                if (highOscillatorFrequency.Value == OscillatorType.I_HRC &&
                    TryGetOption(OptionItem.OscillatorClock, out Option<OscillatorClockType> oscillatorClock))
                    mainClockOsc = oscillatorClock.Value;
                if (highOscillatorFrequency.Value == OscillatorType.E_HXT &&
                    TryGetOption(OptionItem.External_OscillatorClock, out oscillatorClock))
                    mainClockOsc = oscillatorClock.Value;
                if (TryGetOption(OptionItem.InstructionClock, out Option<InstructionClockType> instructionClock))
                    instruction = instructionClock.Value;
                VoltageType lvr = VoltageType.Vdd;
                if (TryGetOption(OptionItem.LVR, out Option<VoltageType> voltageType))
                    lvr = voltageType.Value;

                // Rejected combinations are M20 at any speed, M16 with T2, or M16 with T4 and LVR
                // of 1.6, 1.8 or 2.0. For example, M16 with T4 and Vdd LVR passes, while the same
                // clock with V18 is rejected.
                if ((mainClockOsc == OscillatorClockType.M20) ||
                    (mainClockOsc == OscillatorClockType.M16 && instruction == InstructionClockType.T2) ||
                    (mainClockOsc == OscillatorClockType.M16 && instruction == InstructionClockType.T4 && new[] {VoltageType.V16, VoltageType.V18, VoltageType.V20}.Any(type => type == lvr)))
                {
                    return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> {{"OTP_ID", otpId.GetDescription() ?? ""}});
                }
            }

            // I版的Ep需要阻擋
            if (OtpManager.GetRealSameGroup(OtpId.OtpId37).Contains(otpId) && revision == ChipRevision.V0)
            {
                // If the Ev raw data cannot be read, this check is skipped and the request
                // continues.
                var result = GetRawData(RawDataType.Ev);
                if (result.Ok)
                {
                    const int and = 0x60;
                    // Reads the word at index (Length - 32) / 2 + 12 and requires both bits of
                    // mask 0x60 to be set. With Length 4128 that is word 2060.
                    if ((((IWordBuffer) result.Buffer)[(result.Buffer.Length - 32) / 2 + 12] & and) != and)
                    {
                        return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> {{"OTP_ID", otpId.GetDescription() ?? ""}});
                    }
                }
            }

            // I版的Ey、Ez
            if (new[] {OtpId.OtpId37, OtpId.OtpId45}.Any(item => OtpManager.GetRealSameGroup(item).Contains(otpId)))
            {
                // Compares sixteen words of Ev raw data, starting at the same (Length - 32) / 2
                // offset, with this fixed table. If the read fails, the comparison is skipped.
                var result = GetRawData(RawDataType.Ev);
                var iEvErrorMcuData = new ushort[] {0x1B10, 0x3FFE, 0x3FFF, 0x3FFF, 0x3FFF, 0x3FF7, 0x3FFF, 0x3F9F, 0x17BF, 0x3FFF, 0x3FFF, 0x3FFF, 0x3FFF, 0x3FFF, 0x1FFF, 0x2FFF};
                if (result.Ok)
                {
                    // The flag stays true only if all sixteen words match; the first mismatch
                    // clears it and ends the loop.
                    var isIError = true;
                    for (var i = 0; i < iEvErrorMcuData.Length; i++)
                    {
                        if (((IWordBuffer) result.Buffer)[(result.Buffer.Length - 32) / 2 + i] != iEvErrorMcuData[i])
                        {
                            isIError = false;
                            break;
                        }
                    }

                    // The decision uses exact ids although the entry test used groups, so other
                    // group members fall through here. OtpId37 is rejected on a match at V2 or
                    // later, or on a mismatch at V1 or earlier. OtpId45 is rejected on any match.
                    if ((otpId == OtpId.OtpId37 && ((isIError && revision >= ChipRevision.V2) || (!isIError && revision <= ChipRevision.V1))) ||
                        (otpId == OtpId.OtpId45 && isIError))
                        return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> {{"OTP_ID", otpId.GetDescription() ?? ""}});
                }
            }

            // On V0, targets grouped with OtpId5 reject LVR settings of 2.2, 2.0, 1.8 or 1.6. The
            // selected text is reported.
            if (OtpManager.GetRealSameGroup(OtpId.OtpId5).Contains(otpId) && revision == ChipRevision.V0)
            {
                if (TryGetOption(OptionItem.LVR, out Option<VoltageType> lvrVoltage))
                {
                    if (new[] {VoltageType.V22, VoltageType.V20, VoltageType.V18, VoltageType.V16}.Any(type => type == lvrVoltage.Value))
                        return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION,
                            new Dictionary<string, string>
                            {
                                {"OTP_ID", otpId.GetDescription()}, {"OPTION_NAME", "LVR Voltage"}, {"SELECT_OPTION", lvrVoltage.Text}
                            });
                }
            }

            // For targets grouped with OtpId46 or OtpId47 at revision V0 or earlier, a NewFunction
            // option whose value equals the enum's zero value makes the id unsupported.
            if (new[] {OtpId.OtpId46, OtpId.OtpId47}.Any(item => OtpManager.GetRealSameGroup(item).Contains(otpId)))
            {
                if (revision <= ChipRevision.V0 &&
                    TryGetOption(OptionItem.NewFunction, out Option<SwitchType> newFunctionSettings) && newFunctionSettings.Value == 0)
                {
                    return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> {{"OTP_ID", otpId.GetDescription() ?? ""}});
                }
            }

            // 7V的LVR沒有支持不支援的電壓
            if (OtpManager.GetRealSameGroup(OtpId.OtpId45).Contains(otpId))
            {
                // Any target in the OtpId45 group rejects the 1.75 and 1.55 LVR voltages, whatever
                // the revision.
                if (TryGetOption(OptionItem.LVR, out Option<VoltageType> lvrVoltage) && new[] {VoltageType.V175, VoltageType.V155}.Any(item => item == lvrVoltage.Value))
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION,
                        new Dictionary<string, string> {{"OTP_ID", otpId.GetDescription()}, {"OPTION_NAME", "LVR Voltage"}, {"SELECT_OPTION", lvrVoltage.Text}});
            }

            // 8V的LVR沒有支持不支援的電壓
            if (OtpManager.GetRealSameGroup(OtpId.OtpId48).Contains(otpId))
            {
                // Targets in the OtpId48 group reject LVR 4.2 before the revision-based
                // NewFunction test runs.
                if (TryGetOption(OptionItem.LVR, out Option<VoltageType> lvrVoltage) &&
                    new[] {VoltageType.V42}.Any(item => item == lvrVoltage.Value))
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION,
                        new Dictionary<string, string> {{"OTP_ID", otpId.GetDescription()}, {"OPTION_NAME", "LVR Voltage"}, {"SELECT_OPTION", lvrVoltage.Text}});

                // Unlike the OtpId46/47 rule, this one covers revisions up to V1.
                if (revision <= ChipRevision.V1 && TryGetOption(OptionItem.NewFunction, out Option<SwitchType> newFunctionSettings)
                    && newFunctionSettings.Value == 0)
                {
                    return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT,
                        new Dictionary<string, string> {{"OTP_ID", otpId.GetDescription() ?? ""}});
                }
            }

            // 7V的LVR沒有支持2.0
            if (OtpManager.GetRealSameGroup(OtpId.OtpId53).Contains(otpId) && revision == ChipRevision.V0)
            {
                // On V0, targets grouped with OtpId53 reject LVR values of 2.0, 1.8 and 1.6.
                if (TryGetOption(OptionItem.LVR, out Option<VoltageType> lvrVoltage) &&
                    new[] {VoltageType.V20, VoltageType.V18, VoltageType.V16}.Any(type => type == lvrVoltage.Value))
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION,
                        new Dictionary<string, string>
                        {
                            {"OTP_ID", otpId.GetDescription()}, {"OPTION_NAME", "LVR Voltage"}, {"SELECT_OPTION", lvrVoltage.Text}
                        });
            }

            // Only reached after every guard has passed. Execute must run before OtpBuffer is
            // read, or the result would not carry the modifications.
            var futurePlan = GetOtpModify(otpId, revision, config);
            futurePlan.Execute();
            return new BinBufferResult(futurePlan.OtpBuffer);
        }


        /// <summary>
        ///     選項的轉換
        /// </summary>
        /// <param name="configBlockInfo"></param>
        /// <returns></returns>
        internal bool Convert(QuanenoRiffNY8ConfigBlockInfo configBlockInfo)
        {
            // Any exception raised while the options are added is turned into a false result
            // rather than being passed to the caller.
            try
            {
                //轉換Options（放置基本選項）
                if (!base.Convert(configBlockInfo)) return false;

                //新增或更改轉換成該芯片類型的內容
                var index = (int) OptionItem.ExternalOscillatorClock;
                // The stored value is the raw enum, paired with the converter's serialized form of
                // the same clock.
                Option.Add((OptionItem) index,
                    new Option<OscillatorClockType>(configBlockInfo.ExternalOscillatorClock,
                        QuanenoRiffNY8ConfigBlockInfo.OscillatorClockConverter.ConvertSerialize(
                            configBlockInfo.ExternalOscillatorClock)));

                // The boolean NewFunction flag is stored as On or Off, with 1 or 0 as its digital
                // value. GetOtpBuffer tests this option against its zero value.
                index = (int) OptionItem.NewFunction;
                // Adds the NewFunction option derived from the config block's boolean flag.
                Option.Add((OptionItem) index,
                    new Option<SwitchType>(configBlockInfo.NewFunction ? SwitchType.On : SwitchType.Off,
                        configBlockInfo.NewFunction ? 1 : 0));
                //兼容性提示挪到此（NY8A主晶片需要提示）
                var config = configBlockInfo.GenerateConfigBlockConvertConfigure as NY8ConfigBlockConvertConfig;

                // If the configure object is not an NY8ConfigBlockConvertConfig, the as-cast
                // yields null and this access throws, which the catch turns into false. The
                // digital value is 0 for an empty history and 1 otherwise.
                Option.Add(OptionItem.CompatibleBodyHistory,
                    new Option<List<Tuple<MaskRomId, MaskRomId>>>(config.CompatibleBodyHistory,
                        config.CompatibleBodyHistory.Count == 0 ? 0 : 1));

                // True is returned only after the base conversion and all three chip-specific
                // options have been added.
                return true;
            }
            catch
            {
                // Returns false for any exception from the steps above, including one from the
                // base conversion.
                return false;
            }
        }
    }
}
