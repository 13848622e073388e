/*
 * Adapts a loaded image to the writer for another chip family, exposing rolling-code, config,
 * verify-only, code-protect and option-compare features plus chip-group selection. The selectable
 * targets come from the chip's group. ShowOtpWarningMessage checks a chosen target in a fixed
 * order: a tool-version rule, a revision rule, then CheckLVR's clock table, returning the first
 * warning found. GetRomSizeText reports ROM usage for one part only. Most answers are read from
 * BinFile and OtpManager on each access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.USBClassLibrary;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    internal class NY8BinFile : absBinFile
    {
        public NY8BinFile(IBinFile binFile, string filePath) : base(binFile, filePath)
        {
        }

        public override string RecommendedFDB => BaseRecommendedFDB;

        public override string RecommendedOTP => BaseRecommendedOTP;

        public override string BaseRecommendedOTP
        {
            get
            {
                var otpId = BinFileManager.RecommendedOtp(BinFile);
                if (otpId == OtpId.NotFound) return "N/A";
                return otpId.GetDescription();
            }
        }

        public override bool HasRecommendedIC => true;

        public override bool SupportTrimSetting => false;

        /// <summary>
        /// Returns a new list on each read, so a caller that changes it does not affect later
        /// reads.
        /// </summary>
        public override List<VoltageType> TrimVddList => new()
        {
            VoltageType.Normal_5_0V,
            VoltageType.High_1_0V,
            VoltageType.High_2_0V,
        };

        public override OtpId UnknownDefaultOtpId => OtpId.NY8V005;
        public override bool SupportRollindCodeSetting => true;
        public override bool SupportCustomRollingCode => true;
        public override bool SupportConfigSetting => true;
        /// <summary>
        /// True only when OtpManager's body for the chip's part is not marked MTP.
        /// </summary>
        public override bool SupportEnforceProgram => OtpManager.GetBody(BinFile.Chip.OtpPN).IsMTP is false;
        public override bool SupportRcsFile => true;
        public override bool SupportBinOptionComare => true;
        public override bool SupportVerifyOnlySetting => true;
        /// <summary>
        /// SupportOtpList turns a group of zero or one members into an empty array. This property
        /// is therefore true exactly when the chip's group has two or more members.
        /// </summary>
        public override bool IsSelectMultiOtp => SupportOtpList.Length > 1;
        public override bool SelectBodyShowOnceTime => true;
        /// <summary>
        /// Follows IsMtp directly, so it is true for MTP parts and false otherwise.
        /// </summary>
        public override bool MtpProgramWithoutErase => IsMtp;
        public override bool SupportCpProtect => true;
        public override bool IsNy8_16bitSeries => OtpManager.GetBody(this.BinFile.Chip.OtpPN).Generation == ChipGeneration._16bit;

        public override bool SupportFdbShowRemainWritingTimes => BinFileUtility.IsWritingTime(BinFile);

        /// <summary>
        /// Takes the chip's group from GetGroup with false as the second argument. A group of zero
        /// or one entries returns an empty array rather than the lone entry, which also turns
        /// IsSelectMultiOtp off.
        /// </summary>
        public override OtpId[] SupportOtpList
        {
            get
            {
                var list = GetGroup(Chip.OtpPN, false);
                if (list.Count <= 1) return Array.Empty<OtpId>();
                return list.ToArray();
            }
        }

        /// <summary>
        /// Checks run in order and the first hit wins, so an NY8A051E target that passes the
        /// version test can still fall through to the LVR check. Each warning carries true; no
        /// warning returns an empty string with false.
        /// </summary>
        public override Tuple<string, bool> ShowOtpWarningMessage(Otp targetOtp)
        {
            if (targetOtp.Id == OtpId.NY8A051E)
            {
                // Warns only when the stored tool-version string names NY8A_ICE and parses to a
                // version of at least 3.92. A missing option, another tool or an unparsable
                // version moves on to the next check.
                if (BinFile.TryGetOption(OptionItem.nyqt2_tool_version, out Option<string> option) && ParseFactory.ParseToolNameToolId(option.Value) == ToolId.NY8A_ICE && ParseFactory.ParseVersionString(option.Value, null) is var version && version is not null)
                {
                    if (version.CompareTo(3, 92) >= 0)
                    {
                        return new Tuple<string, bool>(MessageTable.NY8AE51DWarning, true);
                    }
                }
            }
            if (targetOtp.Id == OtpId.NY8B062D && targetOtp.Revision == ChipRevision.REV_A)
            {
                return new Tuple<string, bool>(MessageTable.NY8BE62DWarning, true);
            }
            if (CheckLVR(targetOtp.Id) is false)
            {
                return new Tuple<string, bool>(MessageTable.CheckLvrWarning, true);
            }
            return new Tuple<string, bool>(string.Empty, false);
        }

        /// <summary>
        /// Reports usage only for NY8B060SA images whose stored ROM size is at least 2015 words
        /// (value − 1 ≥ 2014); otherwise it returns an empty string. The percentage is truncated:
        /// 3000 words of a 4096-word ROM gives (int)73.24 = 73.
        /// </summary>
        public override string GetRomSizeText()
        {
            if (BinFile.Chip.OtpPN == OtpId.NY8B060SA &&
                BinFile.TryGetOption(OptionItem.nyqt2_rom_size, out Option<long> romsize) &&
                (romsize.Value - 1) >= 2014)
            {
                var romMaxWord = OtpManager.GetBody(BinFile.Chip.OtpPN).RomSizeInWord;
                var ratio = (int)(romsize.Value / (double)romMaxWord * 100);
                return $"ROM Size: {romsize.Value} words ({ratio}%)";
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns false, which raises a warning, when the image's oscillator clock and instruction
        /// clock pair appears under the configured LVR voltage in the table below. It returns true
        /// otherwise, including for chips outside the two groups and for images lacking any of the
        /// three required options.
        /// </summary>
        private bool CheckLVR(OtpId id)
        {
            var list = new OtpId[]
            {
                OtpId.NY8B060SA, OtpId.NY8B062DSA
            };
            // Keyed by LVR voltage; each entry lists oscillator/instruction clock pairs that
            // trigger the warning at that voltage. The table is rebuilt on every call.
            var pms = new Dictionary<VoltageType, List<Tuple<OscillatorClockType, InstructionClockType>>>
            {
                {
                    VoltageType.Normal_5_0V,
                    new()
                    {
                        new Tuple<OscillatorClockType, InstructionClockType>(OscillatorClockType._20MHz, InstructionClockType._500K)
                    }
                },
                {
                    VoltageType.Normal_3_0V,
                    new()
                    {
                        new Tuple<OscillatorClockType, InstructionClockType>(OscillatorClockType._16MHz, InstructionClockType._500K),
                    }
                },
                {
                    VoltageType.Normal_2_5V,
                    new()
                    {
                        new Tuple<OscillatorClockType, InstructionClockType>(OscillatorClockType._12MHz, InstructionClockType._500K),
                    }
                },
                {
                    VoltageType.Normal_2_2V,
                    new()
                    {
                        new Tuple<OscillatorClockType, InstructionClockType>(OscillatorClockType._20MHz, InstructionClockType._1MHz),
                        new Tuple<OscillatorClockType, InstructionClockType>(OscillatorClockType._10MHz, InstructionClockType._500K),
                    }
                },
                {
                    VoltageType.Normal_2_1V,
                    new()
                    {
                        new Tuple<OscillatorClockType, InstructionClockType>(OscillatorClockType._16MHz, InstructionClockType._1MHz),
                        new Tuple<OscillatorClockType, InstructionClockType>(OscillatorClockType._8MHz, InstructionClockType._500K),
                        new Tuple<OscillatorClockType, InstructionClockType>(OscillatorClockType._12MHz, InstructionClockType._1MHz),
                        new Tuple<OscillatorClockType, InstructionClockType>(OscillatorClockType._6MHz, InstructionClockType._500K),
                        new Tuple<OscillatorClockType, InstructionClockType>(OscillatorClockType._10MHz, InstructionClockType._1MHz),
                        new Tuple<OscillatorClockType, InstructionClockType>(OscillatorClockType._IRC455KHz, InstructionClockType._500K),
                    }
                },
                {
                    VoltageType.Normal_2_0V,
                    new()
                    {
                        new Tuple<OscillatorClockType, InstructionClockType>(OscillatorClockType._8MHz, InstructionClockType._1MHz),
                        new Tuple<OscillatorClockType, InstructionClockType>(OscillatorClockType._4MHz, InstructionClockType._500K),
                        new Tuple<OscillatorClockType, InstructionClockType>(OscillatorClockType._4MHz, InstructionClockType._1MHz),
                        new Tuple<OscillatorClockType, InstructionClockType>(OscillatorClockType._2MHz, InstructionClockType._1MHz),
                        new Tuple<OscillatorClockType, InstructionClockType>(OscillatorClockType._2MHz, InstructionClockType._500K),
                        new Tuple<OscillatorClockType, InstructionClockType>(OscillatorClockType._1MHz, InstructionClockType._1MHz),
                        new Tuple<OscillatorClockType, InstructionClockType>(OscillatorClockType._1MHz, InstructionClockType._500K),
                    }
                },
            };

            // GetRealSameGroup widens the match, so any chip in the same group as NY8B060SA or
            // NY8B062DSA is checked, not just those two IDs.
            if (list.Any(item => OtpManager.GetRealSameGroup(item).Contains(id)))
            {
                if (TryGetOption(OptionItem.nyqt2_instruction_clock, out Option<InstructionClockType> instructionClock) &&
                    TryGetOption(OptionItem.nyqt2_lvr_voltage, out Option<VoltageType> lvrVoltage) &&
                    TryGetOption(OptionItem.nyqt2_OSC_TYPE, out Option<OscillatorType> @osc))
                {
                    // An external oscillator is looked up by its OSCCLK option. With LVR at 2.0V,
                    // a 4MHz clock and a 500K instruction clock match the 2.0V entry and return
                    // false.
                    if (@osc.Value == OscillatorType.EXT &&
                        TryGetOption(OptionItem.nyqt2_OSCCLK, out Option<OscillatorClockType> @oscClk))
                    {
                        if (pms.Any(tuple => (tuple.Key == VoltageType.NOT_CARE || tuple.Key == lvrVoltage.Value) &&
                                tuple.Value.Any(item => item.Item1 == oscClk.Value && item.Item2 == instructionClock.Value)))
                        {
                            return false;
                        }
                    }
                    // LVR_EXT reads its clock from the separate lvr_oscclk option. If that option
                    // is absent, the check falls through instead of returning.
                    if (@osc.Value == OscillatorType.LVR_EXT && TryGetOption(OptionItem.nyqt2_lvr_oscclk, out Option<OscillatorClockType> @lvrOscClk))
                    {
                        if (pms.Any(tuple => (tuple.Key == VoltageType.NOT_CARE || tuple.Key == lvrVoltage.Value) &&
                                tuple.Value.Any(item => item.Item1 == lvrOscClk.Value && item.Item2 == instructionClock.Value)))
                        {
                            return false;
                        }
                    }
                    // The internal 4MHz oscillator has no clock option of its own, so the table is
                    // searched with _IRC455KHz as the oscillator clock. In this table that matches
                    // only at 2.1V with a 500K instruction clock.
                    if (@osc.Value == OscillatorType.IRC_4MHz &&
                        pms.Any(tuple => (tuple.Key == VoltageType.NOT_CARE || tuple.Key == lvrVoltage.Value) &&
                                tuple.Value.Any(item => item.Item1 == OscillatorClockType._IRC455KHz && item.Item2 == instructionClock.Value)))
                    {
                        return false;
                    }
                } 
            }
            return true;
        }
    }
}
