/*
 * Checks whether a loaded bin image can be turned into an OTP buffer for one target OTP id, and
 * loads the extra NY8 config-block settings into the option set. GetOtpBuffer runs a fixed series
 * of checks on the chip the image was built for, the ROM size, the chip revision and the stored
 * options. The first failing check returns an error result with detail strings. If every check
 * passes, the OTP modifier from GetOtpModify builds the buffer. Convert adds the
 * External_OscillatorClock, NewFunction and Offset options that some of these checks read, and
 * each of those checks only acts when TryGetOption finds its option.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Utils;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NY8B-family view of a bin file. The OTP buffer, chip, options, extra config blocks, and
    /// application name and version it checks all come from the base class, which fills them from
    /// the reader.
    /// </summary>
    internal class NY8BViewBinFile : AbstractNY8ViewBinFile
    {

        /// <summary>
        /// Adds no state of its own, so everything GetOtpBuffer reads is what the base constructor
        /// set up from the reader.
        /// </summary>
        public NY8BViewBinFile(BinFileReader binFileReader) : base(binFileReader)
        {

        }

        /// <summary>
        /// 輸出 Buffer
        /// </summary>
        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // When config is null or not a ConfigData, debug mode defaults to true. The same value
            // goes to both GetGroupEx calls, so the two group lookups below use the same mode.
            var DebugMode = (config as ConfigData)?.DebugMode ?? true;
            // The target must be one of these eighteen ids. Any other id gets OTP_NOT_SUPPORT
            // before the buffer is looked at, with an empty OTP_ID detail if the id has no
            // description.
            if (new[] { OtpId.NY8B2C_S, OtpId.NY8B2C_AQ, OtpId.NY8BB63T, OtpId.NY8B1C_AN, OtpId.NY8B062D9, OtpId.NY8B1C_AP, OtpId.NY8BP17A, OtpId.NY8BM71B, OtpId.NY8B2C_S7, OtpId.NY8BM72B, OtpId.NY8B2C_AV, OtpId.NY8B1C_AL, OtpId.NY8B1C_AM, OtpId.NY8BP70P, OtpId.NY8BB63B, OtpId.NY8BB66T, OtpId.NY8BB65T, OtpId.NY8BB66B }.All(otpid => otpid != id))
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string>() { { "OTP_ID", EnumEx.GetDescription(id) ?? "" } });
            }
            // This has to come before the size check, which reads the buffer length.
            if (this.OtpBuffer == null)
            {
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
            }
            // The chip the image was built for must belong to the target's group, or the target is
            // not supported.
            if (!OtpManager.GetGroupEx(id, DebugMode).Contains(this.Chip.OtpPN))
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string>() { { "OTP_ID", EnumEx.GetDescription(id) ?? "" } });
            }
            // The body for this id and revision supplies the ROM size that the image content is
            // measured against.
            var body = OtpManager.GetBody(id, revision);
            // The last 0x20 bytes of the buffer length are not counted as ROM content. Example:
            // with a ROM size of 0x800, a 0x820-byte buffer matches exactly and skips the inner
            // check.
            if (body.RomSizeInByte != this.OtpBuffer.Length - 0x20)//是否超過romsize
            {
                // A mismatch passes only when the content is smaller than the ROM and the chip is
                // in the body's group. With a ROM size of 0x800, a 0x420-byte buffer can pass, but
                // a 0x840-byte buffer (0x820 of content) returns BUFFER_OVER_ROMSIZE.
                if (!OtpManager.GetGroupEx(body.Id, DebugMode).Contains(this.Chip.OtpPN) || body.RomSizeInByte < this.OtpBuffer.Length - 0x20)
                {
                    return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);
                }
            }

            // For NY8BB66T the base-class LVR voltage check runs first. A non-null result is an
            // error and is returned as it is.
            if (id == OtpId.NY8BB66T)
            {
                var result = VerificationNY8BM72ALVRVoltageOption(EnumEx.GetDescription(id));
                if (result != null)
                {
                    return result;
                }
            }

            // An NY8BB66T image built for a different part needs an extra config block for this
            // part. When that image comes from ValneBex, ValneBex must also be 2.21 or later. Otherwise
            // the file has to be rebuilt.
            if (VerificationNY8BM72A(id) == false)
            {
                // The detail names the target so the message can ask for the file to be rebuilt
                // for it.
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_OTP_REBUILD_BIN_FILE, new Dictionary<string, string>() { { "OTP_ID", EnumEx.GetDescription(id) ?? "" } });
            }

            //2. M72 5bit需為73(01001001) ， 若不同則為舊版本的 BIN 檔
            if (TryGetOption<byte>(OptionItem.CheckBit, out var checkBit) == false || checkBit.Value != 73)
            {
                // A missing CheckBit option fails the same way as a wrong value, so the image is
                // reported as an old bin file.
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_OTP_OLD_BIN_FILE);
            }

            // This applies to targets in the NY8B062D9 group at revision UNKNOWN or lower in enum
            // order. Both PWM outputs must stay on fixed pins, PB3 and PB2. A PWM option that is
            // absent is not checked.
            if (OtpManager.GetRealSameGroup(OtpId.NY8B062D9).Contains(id) && revision <= ChipRevision.UNKNOWN)
            {
                if (TryGetOption<PinType>(OptionItem.PwmOutputPin, out var pinType) && pinType.Value != PinType.PB3)
                {
                    // The selected pin is reported through PinNameConvert rather than its enum
                    // description.
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION, new Dictionary<string, string>() { { "OTP_ID", EnumEx.GetDescription(id) }, { "OPTION_NAME", EnumEx.GetDescription(OptionItem.PwmOutputPin) }, { "SELECT_OPTION", pinType.Value.PinNameConvert() } });
                }
                if (TryGetOption<PinType>(OptionItem.Pwm2OutputPin, out pinType) && pinType.Value != PinType.PB2)
                {
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION, new Dictionary<string, string>() { { "OTP_ID", EnumEx.GetDescription(id) }, { "OPTION_NAME", EnumEx.GetDescription(OptionItem.Pwm2OutputPin) }, { "SELECT_OPTION", pinType.Value.PinNameConvert() } });
                }
            }

            // For NY8BB66T at an unknown revision, some combinations of effective high IRC or
            // external clock, instruction clock and LVR voltage are rejected.
            if (id == OtpId.NY8BB66T && revision == ChipRevision.UNKNOWN)
            {
                // Each entry is one rejected combination. A voltage of UNKNOWN matches any LVR
                // setting. Example: M32 with T4 is rejected at every LVR, while M12 with T2 is
                // rejected only at V24.
                var tuples = new List<Tuple<OscillatorClockType, InstructionClockType, VoltageType>>()
                {
                            Tuple.Create(OscillatorClockType.M16, InstructionClockType.T2,VoltageType.UNKNOWN),
                            Tuple.Create(OscillatorClockType.M19_2, InstructionClockType.T2,VoltageType.UNKNOWN),
                            Tuple.Create(OscillatorClockType.M20_8, InstructionClockType.T2,VoltageType.UNKNOWN),
                            Tuple.Create(OscillatorClockType.M32, InstructionClockType.T4,VoltageType.UNKNOWN),
                            Tuple.Create(OscillatorClockType.M14_4, InstructionClockType.T2,VoltageType.V27),
                            Tuple.Create(OscillatorClockType.M13_6, InstructionClockType.T2,VoltageType.V27),
                            Tuple.Create(OscillatorClockType.M12, InstructionClockType.T2,VoltageType.V24),
                            Tuple.Create(OscillatorClockType.M20_8, InstructionClockType.T4,VoltageType.V22),
                            Tuple.Create(OscillatorClockType.M10, InstructionClockType.T2,VoltageType.V22),
                            Tuple.Create(OscillatorClockType.M19_2, InstructionClockType.T4,VoltageType.V22),
                            Tuple.Create(OscillatorClockType.M16, InstructionClockType.T4,VoltageType.V20),
                            Tuple.Create(OscillatorClockType.M8, InstructionClockType.T2,VoltageType.V20),
                            Tuple.Create(OscillatorClockType.M14_4, InstructionClockType.T4,VoltageType.V20),
                            Tuple.Create(OscillatorClockType.M13_6, InstructionClockType.T4,VoltageType.V20),
                            Tuple.Create(OscillatorClockType.M12, InstructionClockType.T4,VoltageType.V18),
                            Tuple.Create(OscillatorClockType.M6, InstructionClockType.T2,VoltageType.V18),
                };
                // If there is no internal clock option, the effective clock stays null. No entry
                // can then match, so only the external-clock check can reject the image.
                Option<OscillatorClockType> oscillatorClock;
                OscillatorClockType? oscillatorClockType = null;

                if (TryGetOption<OscillatorClockType>(OptionItem.OscillatorClock, out oscillatorClock))
                {
                    oscillatorClockType = oscillatorClock.Value;

                    // Without a divider option, the raw clock value is used as the effective
                    // clock.
                    if (TryGetOption<DivideType>(OptionItem.HighIRCFrequencyDivider, out var divider) == true)
                    {
                        // The divided clock is worked out unless the clock is M20_8, M19_2, M14_4
                        // or M13_6 with a divider other than T11. In that case the effective clock
                        // becomes null and the internal-clock check cannot match.
                        if (new[] { OscillatorClockType.M20_8, OscillatorClockType.M19_2, OscillatorClockType.M14_4, OscillatorClockType.M13_6 }.All(osc => osc != oscillatorClock.Value) || divider.Value == DivideType.T11)
                        {
                            // Only M16 and M32 have entries here. Any other clock reaching this
                            // point (for example M20_8 with T11) finds no match and keeps its raw
                            // value.
                            var dividerTable = new List<Tuple<OscillatorClockType, DivideType, OscillatorClockType>>()
                            {
                                Tuple.Create(OscillatorClockType.M16, DivideType.T11,OscillatorClockType.M16),
                                Tuple.Create(OscillatorClockType.M16, DivideType.T12,OscillatorClockType.M8),
                                Tuple.Create(OscillatorClockType.M16, DivideType.T14,OscillatorClockType.M4),
                                Tuple.Create(OscillatorClockType.M16, DivideType.T18,OscillatorClockType.M2),
                                Tuple.Create(OscillatorClockType.M16, DivideType.T116,OscillatorClockType.M1),
                                Tuple.Create(OscillatorClockType.M32, DivideType.T11,OscillatorClockType.M32),
                                Tuple.Create(OscillatorClockType.M32, DivideType.T12,OscillatorClockType.M16),
                                Tuple.Create(OscillatorClockType.M32, DivideType.T14,OscillatorClockType.M8),
                                Tuple.Create(OscillatorClockType.M32, DivideType.T18,OscillatorClockType.M4),
                                Tuple.Create(OscillatorClockType.M32, DivideType.T116,OscillatorClockType.M2),
                            };
                            // Example: M32 with T14 gives M8. With instruction clock T2 and LVR
                            // V20, that matches the (M8, T2, V20) entry and is rejected.
                            foreach (var tuple in dividerTable)
                            {
                                if (oscillatorClock.Value == tuple.Item1 && divider.Value == tuple.Item2)
                                {
                                    oscillatorClockType = tuple.Item3;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            oscillatorClockType = null;
                        }

                    }
                }
                // All three options must be present. If any is missing, both the internal and the
                // external check are skipped.
                if (TryGetOption<OscillatorType>(OptionItem.HighOscillatorFrequency, out var highOscFreq)
                   && TryGetOption<InstructionClockType>(OptionItem.InstructionClock, out var instructionClock)
                   && TryGetOption<VoltageType>(OptionItem.LVR, out var lvrVoltage))
                {
                    // The internal case compares the derived effective clock, not the raw
                    // OscillatorClock option.
                    if (highOscFreq.Value == OscillatorType.I_HRC && tuples.Any(tuple => tuple.Item1 == oscillatorClockType && tuple.Item2 == instructionClock.Value && (tuple.Item3 == VoltageType.UNKNOWN || tuple.Item3 == lvrVoltage.Value)))
                    {
                        // SELECT_OPTION_1 reports the description of the derived clock, so it can
                        // differ from the clock text the user picked.
                        return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_THREE_FUNCTION, new Dictionary<string, string>() {{ "OTP_ID", EnumEx.GetDescription(id) } , { "OPTION_NAME_0", "LVR Voltage" } , { "SELECT_OPTION_0", lvrVoltage.Text } , { "OPTION_NAME_1", "High IRC Frequency" } , { "SELECT_OPTION_1", EnumEx.GetDescription(oscillatorClockType) } , { "OPTION_NAME_2", EnumEx.GetDescription(OptionItem.InstructionClock) } , { "SELECT_OPTION_2", instructionClock.Text }});
                    }
                    // The external clock is compared as stored, with no divider applied.
                    if (highOscFreq.Value == OscillatorType.E_HXT && TryGetOption<OscillatorClockType>(OptionItem.External_OscillatorClock, out var externalOsc) && tuples.Any(tuple => tuple.Item1 == externalOsc.Value && tuple.Item2 == instructionClock.Value && (tuple.Item3 == VoltageType.UNKNOWN || tuple.Item3 == lvrVoltage.Value)))
                    {
                        return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_THREE_FUNCTION, new Dictionary<string, string>() { { "OTP_ID", EnumEx.GetDescription(id) } , { "OPTION_NAME_0", "LVR Voltage" } , { "SELECT_OPTION_0", lvrVoltage.Text } , { "OPTION_NAME_1", EnumEx.GetDescription(OptionItem.External_OscillatorClock) } , { "SELECT_OPTION_1", externalOsc.Text } , { "OPTION_NAME_2", EnumEx.GetDescription(OptionItem.InstructionClock) } , { "SELECT_OPTION_2", instructionClock.Text } });
                    }
                }
            }
            // For NY8BB66T at revision A or lower, the first pin found with UltraSink set to CLOSE
            // stops the conversion. Pins without that option are skipped.
            if (id == OtpId.NY8BB66T && revision <= ChipRevision.A)
            {
                foreach (var kvp in this.GetPins<KeyValuePair<PinType, IOption>>())
                {
                    if (kvp.Value.TryGetOption<SwitchType>(OptionItem.UltraSink, out var ultraSink))
                    {
                        if (ultraSink.Value == SwitchType.CLOSE)
                        {
                            return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION, new Dictionary<string, string>() { { "OTP_ID", EnumEx.GetDescription(id) } , { "OPTION_NAME", EnumEx.GetDescription(OptionItem.UltraSink) } , { "SELECT_OPTION", EnumEx.GetDescription(ultraSink.Value) } });
                        }
                    }
                }
            }
            // This rejects an image moved onto NY8BB66T from a chip in the NY8BM71B or NY8BM72B
            // groups when PWM4 is routed anywhere but GND.
            if (id == OtpId.NY8BB66T && new[] { OtpId.NY8BM71B, OtpId.NY8BM72B }.Any(item => OtpManager.GetRealSameGroup(item).Any(otp => otp == this.Chip.OtpPN)) && TryGetOption<PinType>(OptionItem.Pwm4OutputPin, out var pin4) && pin4.Value != PinType.GND)
            {
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION, new Dictionary<string, string>() { { "OTP_ID", EnumEx.GetDescription(id) } , { "OPTION_NAME", EnumEx.GetDescription(OptionItem.Pwm4OutputPin) } , { "SELECT_OPTION", EnumEx.GetDescription(pin4.Value) } });
            }

            // NewFunction is stored by Convert as CLOSE when the config block's flag is set. Such
            // images are refused for the NY8B062D8 group at revision B or lower.
            if (OtpManager.GetRealSameGroup(OtpId.NY8B062D8).Contains(id) && TryGetOption<SwitchType>(OptionItem.NewFunction, out var newfunction) && newfunction.Value == SwitchType.CLOSE && revision <= ChipRevision.B)
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string>() { { "OTP_ID", EnumEx.GetDescription(id) ?? "" } });
            }

            // NY8BP70P images with the low dropout regulator option set to CLOSE are refused.
            if (id == OtpId.NY8BP70P && TryGetOption<SwitchType>(OptionItem.LowDropoutRegulator, out var low) && low.Value == SwitchType.CLOSE)
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string>() { { "OTP_ID", EnumEx.GetDescription(id) ?? "" } });
            }
            // For the NY8BB66T group at revision B or later, a second table replaces the
            // unknown-revision one and takes the divider into account directly.
            if (OtpManager.GetRealSameGroup(OtpId.NY8BB66T).Contains(id) && revision >= ChipRevision.B)
            {
                // The table is keyed by LVR voltage. Each entry is a (clock, divider, instruction
                // clock) combination that is rejected at that LVR. Example: at V22, M19_2 with T12
                // and T2 is rejected, while the same clock at V33 is rejected only with T11 and
                // T2.
                var setting = new Dictionary<VoltageType, List<Tuple<OscillatorClockType, DivideType, InstructionClockType>>>()//HIRC12BIT,EHX
                {
                     {VoltageType.V33, new List<Tuple<OscillatorClockType, DivideType, InstructionClockType>>()
                    {
                        Tuple.Create(OscillatorClockType.M19_2,DivideType.T11, InstructionClockType.T2),
                        Tuple.Create(OscillatorClockType.M20_8,DivideType.T11, InstructionClockType.T2),
                        Tuple.Create(OscillatorClockType.M20,DivideType.T11,InstructionClockType.T2),
                    }},
                    {VoltageType.V30, new List<Tuple<OscillatorClockType, DivideType, InstructionClockType>>()
                    {
                        Tuple.Create(OscillatorClockType.M19_2,DivideType.T11, InstructionClockType.T2),
                        Tuple.Create(OscillatorClockType.M20,DivideType.T11,InstructionClockType.T2),
                    }},
                    {VoltageType.V27, new List<Tuple<OscillatorClockType, DivideType, InstructionClockType>>()
                    {
                        Tuple.Create(OscillatorClockType.M13_6,DivideType.T11,InstructionClockType.T2),
                        Tuple.Create(OscillatorClockType.M14_4,DivideType.T11,InstructionClockType.T2),
                        Tuple.Create(OscillatorClockType.M16,DivideType.T11,InstructionClockType.T2),
                    }},
                    {VoltageType.V24, new List<Tuple<OscillatorClockType, DivideType, InstructionClockType>>()
                    {
                        Tuple.Create(OscillatorClockType.M12,DivideType.T11,InstructionClockType.T2),
                    }},
                    {VoltageType.V22, new List<Tuple<OscillatorClockType, DivideType, InstructionClockType>>()
                    {
                        Tuple.Create(OscillatorClockType.M10,DivideType.T11,InstructionClockType.T2),
                        Tuple.Create(OscillatorClockType.M19_2,DivideType.T11,InstructionClockType.T4),
                        Tuple.Create(OscillatorClockType.M19_2,DivideType.T12,InstructionClockType.T2),
                        Tuple.Create(OscillatorClockType.M20_8,DivideType.T11,InstructionClockType.T4),
                        Tuple.Create(OscillatorClockType.M20_8,DivideType.T12,InstructionClockType.T2),
                        Tuple.Create(OscillatorClockType.M20,DivideType.T11,InstructionClockType.T4),
                    }},
                    {VoltageType.V20, new List<Tuple<OscillatorClockType, DivideType, InstructionClockType>>()
                    {
                        Tuple.Create(OscillatorClockType.M8,DivideType.T11,InstructionClockType.T2),
                        Tuple.Create(OscillatorClockType.M16,DivideType.T11,InstructionClockType.T4),
                        Tuple.Create(OscillatorClockType.M16,DivideType.T12,InstructionClockType.T2)
                    }},
                    {VoltageType.V18, new List<Tuple<OscillatorClockType, DivideType, InstructionClockType>>()
                    {
                        Tuple.Create(OscillatorClockType.M12,DivideType.T11,InstructionClockType.T4),
                        Tuple.Create(OscillatorClockType.M6,DivideType.T11,InstructionClockType.T2),
                        Tuple.Create(OscillatorClockType.M19_2,DivideType.T12,InstructionClockType.T4),
                        Tuple.Create(OscillatorClockType.M19_2,DivideType.T14,InstructionClockType.T2),
                        Tuple.Create(OscillatorClockType.M20_8,DivideType.T12,InstructionClockType.T4),
                        Tuple.Create(OscillatorClockType.M20_8,DivideType.T14,InstructionClockType.T2),
                    }},
                    {VoltageType.V16, new List<Tuple<OscillatorClockType, DivideType, InstructionClockType>>()
                    {
                        Tuple.Create(OscillatorClockType.M19_2,DivideType.T14,InstructionClockType.T4),
                        Tuple.Create(OscillatorClockType.M19_2,DivideType.T18,InstructionClockType.T2),
                        Tuple.Create(OscillatorClockType.M20_8,DivideType.T14,InstructionClockType.T4),
                        Tuple.Create(OscillatorClockType.M20_8,DivideType.T18,InstructionClockType.T2),
                    }},
                };

                // The instruction clock, LVR and high oscillator options must all be present,
                // otherwise neither table check runs.
                if (TryGetOption<InstructionClockType>(OptionItem.InstructionClock, out var instructionClock)
                   && TryGetOption<VoltageType>(OptionItem.LVR, out var lvrVoltage)
                   && TryGetOption<OscillatorType>(OptionItem.HighOscillatorFrequency, out var highOscFreq))
                {
                    // Unlike the unknown-revision path, the raw clock and divider are matched as a
                    // pair. Example: LVR V16, M20_8, T18, T2 gives NOT_MATCH_NEW_FOUR_FUNCTION.
                    if (highOscFreq.Value == OscillatorType.I_HRC && TryGetOption<OscillatorClockType>(OptionItem.OscillatorClock, out var oscillatorClock) && TryGetOption<DivideType>(OptionItem.HighIRCFrequencyDivider, out var highIRCFrequencyDivider) == true
                        && setting.Any(tuple => (tuple.Key == VoltageType.UNKNOWN || tuple.Key == lvrVoltage.Value) && tuple.Value.Any(item => item.Item1 == oscillatorClock.Value && item.Item2 == highIRCFrequencyDivider.Value && item.Item3 == instructionClock.Value)))
                    {
                        return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FOUR_FUNCTION, new Dictionary<string, string>() { { "OTP_ID", EnumEx.GetDescription(id) } , { "OPTION_NAME_0", "LVR Voltage"} , { "SELECT_OPTION_0", lvrVoltage.Text } , { "OPTION_NAME_1", "High IRC Frequency"} , { "SELECT_OPTION_1", oscillatorClock.Text } , { "OPTION_NAME_2", EnumEx.GetDescription(OptionItem.HighIRCFrequencyDivider)} , { "SELECT_OPTION_2", highIRCFrequencyDivider.Text } , { "OPTION_NAME_3", EnumEx.GetDescription(OptionItem.InstructionClock)} , { "SELECT_OPTION_3", instructionClock.Text }   });
                    }
                    // An external clock has no divider option, so only entries with T11 can match.
                    // Example: LVR V33, external M20, instruction T2 is rejected.
                    if (highOscFreq.Value == OscillatorType.E_HXT && TryGetOption<OscillatorClockType>(OptionItem.External_OscillatorClock, out var externalOscillator) && setting.Any(tuple => (tuple.Key == VoltageType.UNKNOWN || tuple.Key == lvrVoltage.Value) && tuple.Value.Any(item => item.Item1 == externalOscillator.Value && item.Item2 == DivideType.T11 && item.Item3 == instructionClock.Value)))
                    {
                        return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_THREE_FUNCTION, new Dictionary<string, string>() { { "OTP_ID", EnumEx.GetDescription(id) } , { "OPTION_NAME_0", "LVR Voltage" } , { "SELECT_OPTION_0", lvrVoltage.Text } , { "OPTION_NAME_1", EnumEx.GetDescription(OptionItem.External_OscillatorClock) } , { "SELECT_OPTION_1", externalOscillator.Text } , { "OPTION_NAME_2", EnumEx.GetDescription(OptionItem.InstructionClock) } , { "SELECT_OPTION_2", instructionClock.Text }});
                    }
                }
            }

            // This is reached only after every check passes. The modifier gets the same id,
            // revision and config, and Execute must run before its OtpBuffer is read.
            var otpModify = this.GetOtpModify(id, revision, config);
            otpModify.Execute();
            return new BinBufferResult(otpModify.OtpBuffer);
        }

        /// <summary>
        /// Runs the shared config-block conversion, then adds the three NY8-specific options that
        /// GetOtpBuffer reads. Returns false if any step fails.
        /// </summary>
        internal bool Convert(QuanenoRiffNY8ConfigBlockInfo configBlockInfo)
        {
            try
            {
                // The cast selects the base-type overload rather than this method. If it fails,
                // none of the options below are added.
                if (this.Convert((QuanenoRiffAbstractConfigBlockInfo)configBlockInfo) == false)
                {
                    return false;
                }
                //External_OscillatorClock
                this.Option.Add(OptionItem.External_OscillatorClock, new Option<OscillatorClockType>(configBlockInfo.ExternalOscillatorClock, (uint)QuanenoRiffNY8ConfigBlockInfo.OscillatorClockConverter.ConvertSerialize(configBlockInfo.ExternalOscillatorClock), null, null));
                //IsNewOTPCheckNeeded
                this.Option.Add(OptionItem.NewFunction,
                    new Option<SwitchType>(configBlockInfo.NewFunction ? SwitchType.CLOSE : SwitchType.OPEN, configBlockInfo.NewFunction ? 1U : 0U, null, null));
                //Offset history
                List<Tuple<MaskRomId, MaskRomId>> offsetHistoty = new List<Tuple<MaskRomId, MaskRomId>>();
                // Each history pair is resolved through MaskRomManager to body ids. A pair is kept
                // only when both sides resolve to a known id.
                foreach (var offset in configBlockInfo.CompatibleBodyHistory)
                {
                    var current = MaskRomManager.GetBody(offset.Item1).Id;
                    var old = MaskRomManager.GetBody(offset.Item2).Id;
                    if (current != MaskRomId.Unknown && old != MaskRomId.Unknown)
                    {
                        offsetHistoty.Add(Tuple.Create(current, old));
                    }
                }
                // The option is added even for an empty history, with a raw value of 0. One or
                // more kept pairs give a raw value of 1.
                this.Option.Add(OptionItem.Offset,
                  new Option<List<Tuple<MaskRomId, MaskRomId>>>(offsetHistoty, (uint)(offsetHistoty.Count == 0 ? 0 : 1), null, null));
                return true;
            }
            catch
            {
                // Any exception, from the base conversion or the additions, is reported as false.
                // This method does not remove options that were already added.
                return false;
            }
        }
        /// <summary>
        /// True when the chip already is NY8BB66T, or the target is not NY8BB66T. Otherwise a
        /// cross-part image needs its own config block for the target, plus ValneBex 2.21 or later
        /// when ValneBex built it.
        /// </summary>
        private Boolean VerificationNY8BM72A(OtpId id)
        {
            // Example: a chip from the NY8BM72B group targeting NY8BB66T passes only if
            // OtherConfigBlockData has an entry keyed by the target's description. If the
            // application name matches the tool checked here, its version must also compare at
            // 2.21 or above.
            return this.Chip.OtpPN == OtpId.NY8BB66T || id != OtpId.NY8BB66T || ((ApplicationName != EnumEx.GetDescription(ToolId.ValneBex)
                    || ApplicationVersion.CompareTo(2, 21) >= 0) && this.OtherConfigBlockData.ContainsKey(EnumEx.GetDescription(id)));
        }
    }
}
