/*
 * Gives the NX1-family view of a bin file: it builds OTP and EV images for a chosen target part
 * and revision, and it combines checksums when an SPI flash image is attached. GetOtpBuffer and
 * GetEvBuffer each run an ordered series of option and part checks, returning an error
 * BinBufferResult at the first failure. Only after all checks pass do they hand the loaded data to
 * a modifier whose output is returned. The Convert methods add options from RIFF blocks, among
 * them QCode_AutoGainControl, which GetEvBuffer later checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
 using Quaneno.Bin.Core.Options;
using Quaneno.Util;
using Quaneno.Tools;
using InputVoltageLevel = Quaneno.Bin.Core.Options.InputVoltageLevel;

namespace Quaneno.Bin.Core
{
    internal class NX1ViewBinFile : OTPMicronsViewBinFile 
    {
        /// <summary>
        /// Checksum of the attached SPI flash image, read as hexadecimal. It stays 0 until a parse
        /// succeeds and is added into Checksum for MCP parts.
        /// </summary>
        protected internal int SPIFlashChecksum { get; internal set; }

        internal NX1ViewBinFile(BinFileReader binFileReader) : base(binFileReader)
        {
            Chip = new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id,
                binFileReader.BinFileInfo.ChipSeries, binFileReader.BinFileInfo.Chip);
        }

        public override bool IsSupportOtp => true;

        public override bool IsSupportRollingCode
        {
            get
            {
                // Rolling code counts as supported only when the four bytes at 0x160 to 0x163 are
                // all 0xFF. Because every byte must be 0xFF, the byte order of the conversion does
                // not matter. Without an OTP buffer the answer is false.
                if (OtpBuffer == null)
                    return false;
                return (BitConverter.ToUInt32(new[] { OtpBuffer[0x160], OtpBuffer[0x161], OtpBuffer[0x162], OtpBuffer[0x163] }, 0)
                        == 0xFFFFFFFF);
            }
        }

        protected override void SetSPIFlashInformation(IBinFile binFile)
        {
            int checksum;
            // The other file's checksum string is parsed as hex by prefixing 0x. If the parse
            // fails, SPIFlashChecksum keeps its previous value.
            if(StringUtils.TryParseInteger("0x" + binFile.Checksum, out checksum))
            {
                SPIFlashChecksum = checksum;
            }
        }

        public override string Checksum
        {
            get
            {
                if (IsLimitWriteTime || BinFileInfo == null)
                    return base.Checksum;

                int checksum;
                
                // For MCP parts, the bin's own hex checksum and SPIFlashChecksum are added, kept
                // to 24 bits and printed as six uppercase hex digits. Example: 0xFFFFF0 + 0x20 =
                // 0x1000010, masked to 0x000010, shown as 000010. If the parse fails, the base
                // checksum is used.
                if(OtpManager.GetBody(Chip.OtpPN).IsMCP && 
                   StringUtils.TryParseInteger("0x" + BinFileInfo.Checksum, out checksum))
                {
                    return string.Format("{0:X6}", ((checksum + SPIFlashChecksum) & 0xFFFFFF));
                }
                
                return base.Checksum;
            }
            internal set { base.Checksum = value; }
        }


        /// <summary>
        /// The checks run in this order: the target is in the NX11 series, the target group holds
        /// this chip, CheckBit equals 0x1A, OscillatorClock is present, then the clock and reset
        /// limits, the ADC_VDD limit, licenses and ULL support. Only then is the buffer modified.
        /// </summary>
        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            Option<VoltageType> voltage;
            if (
                OtpManager.GetBodies(ChipFamily.NX11Series)
                    .All(otp => otp.Id != id))
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", EnumEx.GetDescription(id) ?? "" } });
            }

            // Being an NX11 part is not enough: the target's extended group must also list the
            // chip this bin was built for.
            if (!OtpManager.GetGroupEx(id).Contains(Chip.OtpPN))
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", EnumEx.GetDescription(id) ?? "" } });
            }


            Option<byte> checkBit;
            // A missing CheckBit option is treated like a wrong value, and both give
            // NOT_MATCH_OTP_OLD_BIN_FILE.
            if (!TryGetOption(OptionItem.CheckBit, out checkBit) || checkBit.Value != 0x1A)
            {
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_OTP_OLD_BIN_FILE);
            }

            Option<OscillatorClockType> oscillatorClockType;
            if (!TryGetOption(OptionItem.OscillatorClock, out oscillatorClockType))
            {
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_OTP_OLD_BIN_FILE);
            }

            // Because && binds tighter than ||, this matches NX118_02 at RevB or below, or
            // NX118_02_1 at OTPRev25. Those targets reject the M24 clock.
            if (id == OtpId.NX118_02 && revision <= ChipRevision.RevB // NX118_02 [Rev.A], NX118_02 [Rev.B]
                || id == OtpId.NX118_02_1 && revision == ChipRevision.OTPRev25 // NX118_02_1 [Rev. ^25]
                )
            {
                if (oscillatorClockType.Value == OscillatorClockType.M24)
                {
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION, new Dictionary<string, string> {
                        { "OTP_ID", EnumEx.GetDescription(id)},
                        { "OPTION_NAME", "High Clock Frequency"},
                        { "SELECT_OPTION", EnumEx.GetDescription(oscillatorClockType.Value) } });
                }
            }


            Option<SwitchType> reset;
            // Unlike the NY-family check, a missing ExternalReset option counts as disabled here.
            // Targets in the real same groups of NX118_02 or NX118_02_2 then reject the bin.
            if (!TryGetOption(OptionItem.ExternalReset, out reset) || (reset.Value == SwitchType.Disable))
            {
                var checkExternalReset = new List<OtpId>();
                foreach (var otpId in new[] { OtpId.NX118_02, OtpId.NX118_02_2 })
                {
                    checkExternalReset.AddRange(OtpManager.GetRealSameGroup(otpId));
                }
                if (checkExternalReset.Contains(id))
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_OTP_OLD_BIN_FILE);
            }

            // This applies only to a non-mask chip in NX118_03's real same group. A V30 or V28
            // SPI0VDD setting is then reported under the name ADC_VDD.
            if (!Chip.IsMaskChip
               && OtpManager.GetRealSameGroup(OtpId.NX118_03).Any(localOtp => Chip.OtpPN == localOtp)
               && TryGetOption(OptionItem.SPI0VDDVoltage, out voltage)
               && new[] { VoltageType.V30, VoltageType.V28 }.Any(type => type == voltage.Value))
            {
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION, new Dictionary<string, string> {
                    { "OTP_ID", EnumEx.GetDescription(id)},
                    { "OPTION_NAME", "ADC_VDD"},
                    { "SELECT_OPTION", EnumEx.GetDescription(voltage.Value) } });
            }

            var otp = OtpManager.GetBody(id, revision);
            // Only the Ok flag of the license result is used; its buffer is ignored.
            var verifyLicensesResult = VerifyLicenses(otp, id);
            if (!verifyLicensesResult.Ok)
            {
                return verifyLicensesResult;
            }

            // A target that supports ULL cannot take a bin whose own chip part lacks ULL.
            if (!OtpManager.GetBody(Chip.OtpPN).Supports(OtpFunction.SupportULL) && otp.Supports(OtpFunction.SupportULL))
            {
                return new BinBufferResult(BinBufferErrorCode.COMPATIBILITY_ISSUE, new Dictionary<string, string> { { "OTP_SERIES", "NX11S2xA" } });
            }

            if (OtpBuffer == null)
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);

            var otpModify = GetOtpModify(id, revision, config);
            otpModify.Execute();

            // The ROM limit applies to the modified buffer, so anything the modifier adds counts
            // toward it.
            if (otpModify.OtpBuffer.Length > otp.RomSizeInByte)
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);

            return new BinBufferResult(otpModify.OtpBuffer);
        }

        /// <summary>
        /// Company and option name come from the first of the Custom and Generic markups that
        /// carries a license attribute. If LicenseInformation names that company, every license is
        /// matched against both markups by company and license name. The last match sets the option
        /// value shown in the error and whether Generic matched. A successful result holds an empty
        /// ByteBuffer.
        /// </summary>
        protected BinBufferResult VerifyLicenses(Otp body, OtpId id)
        {
            var attribute = new[] { OtpMarkup.Custom, OtpMarkup.Generic };
            var company = string.Empty;
            var licenseName = string.Empty;

            foreach (var item in attribute)
            {
                var licenseAttribute = EnumEx.GetAttributeOfType<QuanenoLicenseAttribute>(item);
                if (licenseAttribute != null)
                {
                    company = licenseAttribute.CompanyName;
                    licenseName = licenseAttribute.OptionName;
                    break;
                }
            }

            if (LicenseInformation != null &&
                !string.IsNullOrEmpty(company) &&
                !string.IsNullOrEmpty(licenseName) &&
                LicenseInformation.Any(item => item.CompanyName == company))
            {
                var maskRomBody = MaskRomManager.GetBody(EnumEx.GetDescription(id));
                var s = string.Empty;
                var v = false;
                // The break leaves only the inner loop, so the scan continues over every license
                // and a later match overwrites s and v.
                foreach (var license in LicenseInformation)
                {
                    foreach (var item in attribute)
                    {
                        var licenseAttribute = EnumEx.GetAttributeOfType<QuanenoLicenseAttribute>(item);
                        if (licenseAttribute != null &&
                            (license.CompanyName == licenseAttribute.CompanyName && license.LicenseName == licenseAttribute.LicenseName))
                        {
                            s = licenseAttribute.OptionValue;
                            v = item == OtpMarkup.Generic;
                            break;
                        }
                    }
                }

                // A Generic match fails on a target without Custom markup. A missing mask ROM
                // body, or one without Generic_OTP_License, fails even when no license matched.
                if (((v && !body.Supports(OtpMarkup.Custom))) || maskRomBody == null ||
                    !maskRomBody.Supports(HardwareFunction.Generic_OTP_License))
                {
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION, new Dictionary<string, string> { { "OTP_ID", EnumEx.GetDescription(id) },
                                                        { "OPTION_NAME" , licenseName },
                                                        { "SELECT_OPTION", s } });
                }
            }
            return new BinBufferResult(new ByteBuffer(0));
        }

        /// <summary>
        /// Only the NX118_01 board is accepted. The revision is checked first against the minimum
        /// set by the power switches, then against per-revision option limits, before the modifier
        /// runs.
        /// </summary>
        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            Option<VoltageType> voltage;
            if (id != EvId.NX118_01)
            {
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB);
            }

            // The EV buffer is filled from the raw EV data on first use.
            if (EvBuffer == null)
                SetEvBuffer((ByteBuffer)GetRawData(RawDataType.Ev).Buffer);

            if(revision < MinEvRevision)
                return new BinBufferResult(BinBufferErrorCode.BIN_USES_NEW_FUNCTION);

            var verDic = new Dictionary<ChipRevision, string>
                            {
                                { ChipRevision.RevA , "A"},
                                { ChipRevision.RevB , "B"},
                                { ChipRevision.RevC , "C"}
                            };
            // ver is the revision letter placed in the VERSION field of the error details below,
            // starting as A.
            var ver = "A";
            foreach (var item in verDic)
            {
                if (item.Key <= revision)
                {
                    ver = item.Value;
                    break;
                }
            }

            // Boards below RevB need an explicit non-TTL input level, so a missing
            // VoltageInputLevel option is rejected just like TTL.
            if (revision < ChipRevision.RevB)
            {
                Option<InputVoltageLevel> inputVoltage;
                if (!TryGetOption(OptionItem.VoltageInputLevel, out inputVoltage) || inputVoltage.Value == InputVoltageLevel.TTL_Level)
                {
                    return new BinBufferResult(BinBufferErrorCode.BIN_USES_NEW_FUNCTION_BY_EV_BOARD_OR_FDB, new Dictionary<string, string> {
                        { "FUNCTION_NAME", EnumEx.GetDescription(OptionItem.VoltageInputLevel) },
                        { "VERSION", ver}});
                }
            }

            // Boards below RevC reject auto gain only when the option is present and Disable.
            if (revision < ChipRevision.RevC)
            {
                Option<SwitchType> autoGain;
                if (TryGetOption(OptionItem.QCode_AutoGainControl, out autoGain) && (autoGain.Value == SwitchType.Disable))
                {
                    return new BinBufferResult(BinBufferErrorCode.BIN_USES_NEW_FUNCTION_BY_EV_BOARD_OR_FDB, new Dictionary<string, string> {
                        { "FUNCTION_NAME", EnumEx.GetDescription(OptionItem.QCode_AutoGainControl)},
                        { "VERSION", ver}});
                }
            }

            if (TryGetOption(OptionItem.SPI0VDDVoltage, out voltage))
            {
                // V25 fails only on RevA, while V30 or V28 fail on every revision. The error name
                // follows GetOtpBuffer's ADC_VDD rule.
                if ((revision == ChipRevision.RevA && voltage.Value == VoltageType.V25) ||
                    new[] { VoltageType.V30, VoltageType.V28 }.Any(type => type == voltage.Value))
                {
                    return new BinBufferResult(BinBufferErrorCode.BIN_USES_NEW_FUNCTION_BY_EV_BOARD_OR_FDB, new Dictionary<string, string> {
                        { "FUNCTION_NAME",
                            (!Chip.IsMaskChip && OtpManager.GetRealSameGroup(OtpId.NX118_03).Any(localOtp => Chip.OtpPN == localOtp)
                                ? "ADC_VDD":EnumEx.GetDescription(OptionItem.SPI0VDDVoltage))},
                        { "VERSION", ver} });
                }
            }


            // A null config, or one of another type, falls back to a new NX_ProgramConfig.
            var NX_config = config as NX_AbstractConfig ?? new NX_ProgramConfig();
            var evModify = GetEvModify(id, revision, NX_config);
            evModify.Execute();

            if (evModify.EvBuffer.Length == 0)
                return new BinBufferResult(BinBufferErrorCode.NO_EV_DATA);

            return new BinBufferResult(evModify.EvBuffer);
        }

        /// <summary>
        /// All three power switches (SPI1_PWRS, SDC_PWRS and PA_E_F_PWRS) must be present and not
        /// Disable for RevA boards to be allowed. Otherwise the minimum is RevC, and RevB is never
        /// returned.
        /// </summary>
        private ChipRevision MinEvRevision
        {
            get
            {
                Option<SwitchType> option;
                if (!TryGetOption(OptionItem.SPI1_PWRS, out option) ||
                    (option.Value == SwitchType.Disable))
                {
                    return ChipRevision.RevC;
                }

                if (!TryGetOption(OptionItem.SDC_PWRS, out option) ||
                    (option.Value == SwitchType.Disable))
                {
                    return ChipRevision.RevC;
                }

                if (!TryGetOption(OptionItem.PA_E_F_PWRS, out option) ||
                    (option.Value == SwitchType.Disable))
                {
                    return ChipRevision.RevC;
                }

                return ChipRevision.RevA;
            }
        }

        protected override void SetEvBuffer(ByteBuffer buffer)
        {
            EvBuffer = new ByteBuffer(buffer, 0x01, 0);
        }

        public override void SetOtpBuffer(ByteBuffer buffer)
        {
            OtpBuffer = new NX1OtpBuffer(buffer);
        }


        /// <summary>
        /// The size comes from the raw EV data, not the OTP buffer. It is 0 when that data cannot
        /// be read.
        /// </summary>
        public override long GetOtpBufferSize
        {
            get 
            {
                var result = GetRawData(RawDataType.Ev);
                if (result.Ok)
                {
                    return result.Buffer.Length;
                }
                return 0;
            }
        }

        protected override ToolId MainToolTool
        {
            get { return ToolId.Primus; }
        }

        /// <summary>
        /// TornadoLiteForQuaneno is added only once. On an exception the method returns false, and
        /// any options already added stay in place.
        /// </summary>
        internal bool Convert(QuanenoRiffNX1QCodeInformation qCodeInfo)
        {
            try
            {
                if (!ApplicationIds.Contains(ToolId.TornadoLiteForQuaneno))
                    ApplicationIds.Add(ToolId.TornadoLiteForQuaneno);

                Option.Add(OptionItem.QCode_ComparisonData, qCodeInfo.ComparisonData, qCodeInfo.ComparisonData.Length);
                Option.Add(OptionItem.QCode_TimeBase, qCodeInfo.TimeBase);
                // For AutoGainControl and IRWakeUp, the third argument is 1 when the value is 0
                // and 0 otherwise.
                Option.Add(OptionItem.QCode_AutoGainControl, qCodeInfo.AutoGainControl, (qCodeInfo.AutoGainControl == 0) ? 1 : 0);
                Option.Add(OptionItem.QCode_IRWakeUp, qCodeInfo.IRWakeUp, (qCodeInfo.IRWakeUp == 0) ? 1 : 0);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// If the base conversion fails, false is returned and no NX1 options are added.
        /// </summary>
        internal bool Convert(Configure.Core.QuanenoRiffNX1ConfigBlockInfo configBlockInfo)
        {
            try
            {
                if (!base.Convert(configBlockInfo))
                {
                    return false;
                }

                Option.Add(OptionItem.ClockSource, new Option<OscillatorClockType>(configBlockInfo.ExternalOscillatorClock, (uint)Configure.Core.QuanenoRiffNX1ConfigBlockInfo.OscillatorClockConverter.Convert(configBlockInfo.ExternalOscillatorClock)));

                // VoltLev
                if (configBlockInfo.LVR != VoltageType.UNKNOWN)
                    Option.Add(OptionItem.Reset, new Option<VoltageType>(configBlockInfo.LVR, (uint)Configure.Core.QuanenoRiffNX1ConfigBlockInfo.VoltageConverter.Convert(configBlockInfo.LVR)));

                // Comparison data is added only when it is present and non-empty.
                if (configBlockInfo.ComparisonData != null && configBlockInfo.ComparisonData.Length > 0)
                {
                    Option.Add(OptionItem.VALNEBEX_ComparisonData, configBlockInfo.ComparisonData, configBlockInfo.ComparisonData.Length);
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
