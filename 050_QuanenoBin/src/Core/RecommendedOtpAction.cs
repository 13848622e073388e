/*
 * Chooses a recommended OTP body ID for a bin file by switching on its chip family. Several
 * families take that family's OTP bodies from OtpManager and filter them by generation, name
 * pattern or vendor. The survivors are sorted by ROM size in ascending order, and the first body
 * large enough for the file's data is returned. Other families return the chip's default OtpPN or
 * a fixed ID. NX1 chips whose OtpPN belongs to a group of more than one body go through
 * NX1_Groups, which matches licensed markups against the markups each body supports. OTP_NULL
 * means no body fits.
 */
namespace Quaneno.Bin.Core
{
    using Quaneno.Core;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Quaneno.Util;

    /// <summary>
    /// 推荐 OTP 动作
    /// </summary>
    internal class RecommendedOtpAction : IBinFileAction<OtpId>
    {
        /// <summary>
        /// 在 NX1 硬件版本为 ABC 时，支持的方案类型
        /// </summary>
        private static readonly OtpMarkup[] NX1_SUPPORT_LICENSE = [OtpMarkup.ABC_version, OtpMarkup.ZHYZ];

        /// <summary>
        /// 在 NY8 硬件版本为 ABC 时，支持的方案类型
        /// </summary>
        private static readonly OtpMarkup[] NY8_SUPPORT_LICENSE = [OtpMarkup.ForceLock];
        /// <summary>
        /// The file whose chip, raw data and license list drive the recommendation; Execute also
        /// probes it as IOtpBinFile and NY3AViewBinFile.
        /// </summary>
        protected IBinFile BinFile { get; }
        internal RecommendedOtpAction(IBinFile binFile)
        {
            this.BinFile = binFile;
        }

        public OtpId Execute()
        {
            // Null when the file is not an OTP bin file; the size-based branches then take the
            // length of a raw data buffer instead of the OTP buffer size.
            var otpBinFile = this.BinFile as IOtpBinFile;
            switch (this.BinFile.Chip.ChipFamily)
            {
                case ChipFamily.NY2:
                    return OtpId.NY2NX2;
                case ChipFamily.NY3:
                    // Without extracted OTP data, nothing is recommended for NY3.
                    if (!this.BinFile.GetRawData(RawDataType.Otp).Ok)
                    {
                        return OtpManager.OTP_NULL;
                    }

                    // 类型为 NY3 的所有 OTP 都是 128 KiB
                    return OtpId.NY3H;
                case ChipFamily.NY3A:
                    // NY3P010A
                    {
                        // 如果抽出了 NY3P010A 对应的数据，则通过该数据的长度确定是否使用 NY3P010A
                        // 否则使用 NY3A 的 OTP
                        var rawResult = this.BinFile.GetRawData(RawDataType.NY3P010A);
                        // When no NY3P010A data was extracted, control drops into the OTP-length
                        // block below.
                        if (rawResult.Ok)
                        {
                            var ny3AViewBinFile = this.BinFile as NY3AViewBinFile;
                            // 如果是视图文件，则使用 NY3P010AOtpBuffer 的长度，否则使用 NY3P010A 的长度
                            var dataLength = ny3AViewBinFile?.NY3P010AOtpBuffer.Length ?? rawResult.Buffer.Length;

                            // The special body is chosen only if its ROM holds the whole payload;
                            // a larger payload falls through to the general search, which leaves
                            // this body out.
                            if (OtpManager.GetBody(OtpId.NY3P010B_SB).RomSizeInByte >= dataLength)
                            {
                                return OtpId.NY3P010B_SB;
                            }
                        }
                    }

                    // NY3HE020A
                    // 如果抽出了 OTP 数据，则通过该数据的长度确定使用的 OTP 体
                    {
                        var rawResult = this.BinFile.GetRawData(RawDataType.Otp);
                        if (rawResult.Ok)
                        {
                            var sameBodyOtps = OtpManager.GetBodies(this.BinFile.Chip.ChipFamily);
                            // Sorting by ascending ROM size makes the first match in the loop the
                            // smallest body that fits.
                            Array.Sort(sameBodyOtps, (opt1, opt2) => opt1.RomSizeInByte - opt2.RomSizeInByte);
                            // 如果是 OTP 文件，则使用 OtpBuffer 的长度，否则使用 Buffer 的长度
                            var dataLength = otpBinFile != null ? otpBinFile.GetOtpBufferSize : rawResult.Buffer.Length;
                            // 推荐 OTP 时的功能搭配：目前推荐与默认推荐为一致
                            foreach (var otp in sameBodyOtps.Where(otp => otp.Id != OtpId.NY3P010B_SB).Where(otp => otp.RomSizeInByte >= dataLength))
                            {
                                // Returns the smallest fitting body other than NY3P010B_SB. For
                                // example, with 64 KiB and 128 KiB bodies and 70 000 bytes of
                                // data, the 128 KiB body is returned.
                                return otp.Id;
                            }

                            // No body in the family is large enough for the data.
                            return OtpManager.OTP_NULL;
                        }
                        else
                        {
                            return OtpManager.OTP_NULL;
                        }
                    }
                case ChipFamily.NY3C:
                case ChipFamily.NY3PA:
                case ChipFamily.NY3TA:
                    {
                        var otpRawResult = this.BinFile.GetRawData(RawDataType.Otp);
                        if (!otpRawResult.Ok)
                        {
                            return OtpManager.OTP_NULL;
                        }

                        // Stays empty if no generation yields any bodies, which ends in OTP_NULL
                        // below.
                        var sameBodyOtpsList = new Otp[0];

                        // NY3RN010A-SA is only B4 OTP
                        var ny3RN010AOTPs = new []
                        {
                            ChipSeries.NY3RN010A,
                            ChipSeries.NY3RN010P
                        };
                        // These two series may only use bodies of the B4 generation.
                        if (ny3RN010AOTPs.Any(item => item == this.BinFile.Chip.ChipSeries))
                        {
                            sameBodyOtpsList = OtpManager.GetBodies(this.BinFile.Chip.ChipFamily).Where(otp => otp.Generation == ChipGeneration.B4).ToArray();
                        }
                        else
                        {
                            // Generations are tried in this order, and the first one that has any
                            // bodies in the family is kept. Size is checked only afterwards, so a
                            // later generation is never tried just because every body of the first
                            // one is too small.
                            var chipGenerationQueenByPriority = new[]
                            {
                                ChipGeneration.PAE,
                                ChipGeneration.TA,
                                ChipGeneration.PA,
                                ChipGeneration.C,
                            };
                            foreach (var generation in chipGenerationQueenByPriority)
                            {
                                // PAE 的 OTP 只在芯片为非 Mask 芯片且默认 OTP 也是 PAE 时才参与推荐
                                if (new[] { ChipGeneration.PAE }.Any(chipGeneration => chipGeneration == generation) &&
                                    (this.BinFile.Chip.IsMaskChip || OtpManager.GetBody(this.BinFile.Chip.OtpPN).Generation != generation))
                                {
                                    continue;
                                }

                                // Replaces the candidate list on every round that is not skipped;
                                // the break below keeps the first non-empty list.
                                sameBodyOtpsList = OtpManager.GetBodies(this.BinFile.Chip.ChipFamily).Where(otp => otp.Generation == generation)
                                    .ToArray();
                                // 如果同迭代的 OTP 体数量大于 0 则直接确定使用的 OTP 体，否则进入下一轮确定 OTP 体的流程
                                if (sameBodyOtpsList.Length > 0)
                                {
                                    break;
                                }
                            }
                        }

                        // Sorting by ascending ROM size lets the loop below return the smallest
                        // body that fits.
                        Array.Sort(sameBodyOtpsList, (opt1, opt2) => opt1.RomSizeInByte - opt2.RomSizeInByte);

                        // 如果是 OTP 文件，则使用 OtpBuffer 的长度，否则使用 Buffer 的长度
                        var dataLen = otpBinFile != null ? otpBinFile.GetOtpBufferSize : otpRawResult.Buffer.Length;

                        // Bodies smaller than the data length are dropped. The data length is the
                        // OTP buffer size for OTP files and the OTP raw data length otherwise.
                        var finalOtpList = sameBodyOtpsList.Where(otp => otp.RomSizeInByte >= dataLen);

                        foreach (var otp in finalOtpList)
                        {
                            return otp.Id;
                        }

                        // Nothing is returned when every candidate is too small or the list is
                        // empty.
                        return OtpManager.OTP_NULL;
                    }

                case ChipFamily.NY5:
                case ChipFamily.NY5Q:
                {
                    // NY5 and NY5Q chips both take their candidates from the NY5Q body list.
                    var sameBodyOtps = OtpManager.GetBodies(ChipFamily.NY5Q);
                    // NY5Qxx9A 芯片优先使用 9A 结尾的 OTP 体，其他芯片不能使用 9A 结尾的 OTP 体
                    var NY5Qxx9A_REGEX = new Regex("^NY5Q.{2}9A$");

                    // The bodies whose ID description fits the 9A-ending pattern.
                    var masterBodys = sameBodyOtps.Where((otp) => NY5Qxx9A_REGEX.IsMatch(otp.Id.GetDescription()));
                    Func<Otp, bool> verifyFunction;

                    if (NY5Qxx9A_REGEX.IsMatch(this.BinFile.Chip.ChipName))
                    {
                        // A 9A-style chip keeps every 9A body, plus any other body whose ROM size
                        // no 9A body offers. For example, if 9A bodies exist only at 256 KiB, a
                        // non-9A 256 KiB body is dropped, while a non-9A 512 KiB body stays.
                        verifyFunction = (otp) => masterBodys.Contains(otp) || masterBodys.All(item => item.RomSizeInByte != otp.RomSizeInByte);
                    }
                    else
                    {
                        // A chip whose name does not fit the pattern loses every 9A body.
                        verifyFunction = (otp) => !NY5Qxx9A_REGEX.IsMatch(otp.Id.GetDescription());
                    }

                    sameBodyOtps = sameBodyOtps.Where((otp) => verifyFunction(otp)).ToArray();

                    Array.Sort(sameBodyOtps, (opt1, opt2) => opt1.RomSizeInByte - opt2.RomSizeInByte);

                    // 如果是 OTP 文件，则使用 OtpBuffer 的长度，否则使用 Buffer 的长度
                    var dataLen = otpBinFile != null ? otpBinFile.GetOtpBufferSize : this.BinFile.GetRawData(RawDataType.Ev).Buffer.Length;

                    // 推荐 OTP 时的功能搭配：目前推荐与默认推荐为一致
                    foreach (var otp in sameBodyOtps.Where(otp => otp.RomSizeInByte >= dataLen))
                    {
                        // For non-OTP files the Ev raw data length is used here, and the first
                        // fitting body after sorting wins.
                        return otp.Id;
                    }

                    return OtpManager.OTP_NULL;
                }
                case ChipFamily.NU9:
                case ChipFamily.NU8V2:
                case ChipFamily.NU8:
                    // Non-mask NU8 and NU9 chips keep their default OTP; NU8V2 chips and mask
                    // chips go to the size search below.
                    if (new[] { ChipFamily.NU8, ChipFamily.NU9 }.Any(family => family == this.BinFile.Chip.ChipFamily) && !this.BinFile.Chip.IsMaskChip)
                    {
                        return this.BinFile.Chip.OtpPN;
                    }

                    {
                        // Workaround:对于小容量芯片，看门狗等硬件功能可能要求特定的OTP设置，比如NY5P040B与NY8P150B，NY8P090A
                        var sameBodyOtps = OtpManager.GetBodies(this.BinFile.Chip.ChipFamily)
                            .Where(otp => (int)otp.Generation == (otp.Family == ChipFamily.NU9 ? 1 : 2) &&
                                          !Regex.IsMatch(otp.Id.GetDescription(), "^NY((5P.{3}B)|(6P.{3}A))$")).ToArray();
                        // Candidates are bodies whose generation value is 1 for NU9 bodies and 2
                        // for all other families, minus IDs that fit the NY5P???B or NY6P???A
                        // pattern. They are sorted ascending so that the smallest fitting one is
                        // returned.
                        Array.Sort(sameBodyOtps, (opt1, opt2) => opt1.RomSizeInByte - opt2.RomSizeInByte);

                        // 如果是 OTP 文件，则使用 OtpBuffer 的长度，否则使用 Buffer 的长度
                        long dataLen = otpBinFile != null
                            ? otpBinFile.GetOtpBufferSize
                            : this.BinFile.GetRawData(RawDataType.Ev).Buffer.Length;

                        // 推荐 OTP 时的功能搭配：目前推荐与默认推荐为一致
                        foreach (var otp in sameBodyOtps.Where(otp => otp.RomSizeInByte >= dataLen))
                        {
                            return otp.Id;
                        }

                        // Every candidate is smaller than the OTP buffer or the Ev data.
                        return OtpManager.OTP_NULL;
                    }
                case ChipFamily.NR3:
                    // Non-mask NR3 chips keep their default OTP.
                    if (!this.BinFile.Chip.IsMaskChip)
                    {
                        return this.BinFile.Chip.OtpPN;
                    }

                    {
                        // Mask 芯片推荐与 Mask 体容量相同的 OTP 体
                        var sameBodyOtps = OtpManager.GetBodies(this.BinFile.Chip.ChipFamily);
                        // Only a MicronMaskRomBase body supplies a ROM size to match; any other
                        // body type ends in OTP_NULL.
                        if (MaskRomManager.GetBody(this.BinFile.Chip.MaskPN) is MicronMaskRomBase maskBody)
                        {
                            foreach (var otp in sameBodyOtps)
                            {
                                // 芯片 ID 都为 0xFFE 的 OTP 体不参与推荐
                                if (maskBody.RomSizeInByte == otp.RomSizeInByte && (otp.ChipId0 != 0xFFE || otp.ChipId1 != 0xFFE))
                                {
                                    // Nothing is sorted here, so among bodies of equal size the
                                    // one that comes first in the family's list order is returned.
                                    return otp.Id;
                                }
                            }
                        }

                        return OtpManager.OTP_NULL;
                    }

                case ChipFamily.NU3:
                    if (BinFile.Chip.IsMaskChip)
                    {
                        // Mask NU3 chips map two specific series values to fixed OTP IDs; any
                        // other series gets OTP_NULL.
                        if ((int)this.BinFile.Chip.ChipSeries == 36871)
                        {
                            return (OtpId)37120;
                        }

                        if ((int)this.BinFile.Chip.ChipSeries == 36866)
                        {
                            return (OtpId)36864;
                        }

                        return OtpManager.OTP_NULL;
                    }
                    else
                    {
                        // Non-mask NU3 chips keep their default OTP.
                        return this.BinFile.Chip.OtpPN;
                    }
                case ChipFamily.NU4:
                    {
                        var sameBodyOtps = OtpManager.GetBodies(this.BinFile.Chip.ChipFamily);
                        Array.Sort(sameBodyOtps, (opt1, opt2) => opt1.RomSizeInByte - opt2.RomSizeInByte);

                        // 如果是 OTP 文件，则使用 OtpBuffer 的长度，否则使用 Buffer 的长度
                        var dataLen = otpBinFile != null
                            ? otpBinFile.GetOtpBufferSize
                            : this.BinFile.GetRawData(RawDataType.Ev).Buffer.Length + 4 * 1024 /* NU4 MCP OTP 4KB */;

                        // For non-OTP files the Ev length is padded by 4 KiB before matching. For
                        // example, 60 KiB of Ev data needs a body of at least 64 KiB.
                        foreach (var otp in sameBodyOtps.Where(otp => otp.RomSizeInByte >= dataLen))
                        {
                            return otp.Id;
                        }

                        return OtpManager.OTP_NULL;
                    }
                case ChipFamily.NR4:
                    {
                        // Mask NR4 chips always get this fixed body; other NR4 chips keep their
                        // default.
                        if (BinFile.Chip.IsMaskChip)
                        {
                            return OtpId.NY7P064A_R100;
                        }

                        return this.BinFile.Chip.OtpPN;
                    }
                case ChipFamily.NY8:
                case ChipFamily.NY8A:
                    {
                        var (get_success, otpId) = NY8_Groups();

                        // When the group lookup reports no result, the chip's default OtpPN is
                        // returned.
                        if (!get_success)
                        {
                            return BinFile.Chip.OtpPN;
                        }

                        return otpId;
                    }
                case ChipFamily.NX1:
                    {
                        var (get_success, otpId) = NX1_Groups();

                        // A failure from NX1_Groups, either because the group has one member or
                        // because no non-MCP body qualifies, falls back to the default OtpPN.
                        if (!get_success)
                        {
                            return BinFile.Chip.OtpPN;
                        }

                        return otpId;
                    }
                case ChipFamily.NY8B:
                case ChipFamily.NX1B:
                    // These families always keep the chip's default OTP.
                    return this.BinFile.Chip.OtpPN;
                case ChipFamily.NU5:
                    {
                        var phaseOutBodys = new OtpId[] { OtpId.NY7P073A_R105, OtpId.NY7P073B_R108 };
                        // Keeps bodies whose SPI flash vendor string matches the expected company
                        // and that are not in the phase-out list.
                        var sameBodyOtps = OtpManager.GetBodies(this.BinFile.Chip.ChipFamily).Where(otp => otp.SPIFlash.Company == "Quaneno" && phaseOutBodys.All(id => id != otp.Id)).ToArray();
                        Array.Sort(sameBodyOtps, (opt1, opt2) => opt1.RomSizeInByte - opt2.RomSizeInByte);

                        // The SPI raw data length is used whatever the file type, with no OTP
                        // buffer check.
                        long dataLen = BinFile.GetRawData(RawDataType.SPI).Buffer.Length;

                        foreach (var otp in sameBodyOtps.Where(otp => otp.RomSizeInByte >= dataLen))
                        {
                            return otp.Id;
                        }

                        // No remaining body has enough ROM for the SPI data.
                        return OtpManager.OTP_NULL;
                    }
                default:
                    {
                        return OtpManager.OTP_NULL;
                    }
            }
        }

        /// <summary>
        /// NX1 筛选 OTP 的逻辑
        /// </summary>
        /// <returns></returns>
        private Tuple<bool, OtpId> NX1_Groups()
        {
            // Group of OTP IDs linked to the chip's default OTP. With one member or none there is
            // nothing to choose, and failure is returned so that Execute uses OtpPN.
            var otpIds = OtpManager.GetRealSameGroup(BinFile.Chip.OtpPN);

            if (otpIds.Count > 1)
            {
                // 计算 LicenseInformation 所有使用到的 OtpMarkup
                var licensed_markups = new List<OtpMarkup>();

                // A license counts only if its ID matches the QuanenoLicense attribute of one of
                // NX1_SUPPORT_LICENSE; duplicates are skipped so each markup appears once.
                if (BinFile.LicenseInformation != null)
                {
                    // 只关心有 QuanenoLicense 特性的, 且 QuanenoLicenseAttribute.LicenseID 是否存在于 LicenseInformation 之间
                    var all_license_markups = NX1_SUPPORT_LICENSE
                        .Select(markup => new 
                    {
                        markup, license = markup.GetAttributeOfType<QuanenoLicenseAttribute>()
                        })
                        .Where(b => b.license is not null)
                        .Select(b => Tuple.Create(b.markup, b.license))
                        .ToList();

                    foreach (var item in BinFile.LicenseInformation)
                    {
                        foreach (var (markup, license) in all_license_markups)
                        {
                            if (item.ID == license.LicenseID && !licensed_markups.Contains(markup))
                            {
                                licensed_markups.Add(markup);
                            }
                        }
                    }
                }

                // Collects group members whose markups fit the licenses, in the order the group
                // lists them.
                var supportOTP = new List<OtpId>();
                foreach (var item in otpIds)
                {
                    // Union of the markups supported by every body registered under this ID,
                    // without duplicates.
                    var body_markups = new List<OtpMarkup>();

                    var bodys = OtpManager.GetBodies(item);
                    foreach (var otpBody in bodys)
                    {
                        // 筛选此 OTP 所支持的所有方案
                        var valid_markups = Enum.GetValues(typeof(OtpMarkup))
                            .OfType<OtpMarkup>()
                            .Where(markup => otpBody.Supports(markup));

                        foreach (var markup in valid_markups)
                        {
                            if (!body_markups.Contains(markup))
                            {
                                body_markups.Add(markup);
                            }
                        }
                    }

                    // With no licensed markups, only bodies that support no markup at all qualify,
                    // so a plain file is not steered to a licensed body.
                    if (licensed_markups.Count == 0)
                    {
                        if (body_markups.Count == 0)
                        {
                            supportOTP.Add(item);
                        }
                    }
                    else
                    {
                        // 若拥有某些方案高权限, 则选择时需选出带有这些方案权限的 OTP
                        if (body_markups.Count > 0 && licensed_markups.All(markup => body_markups.Contains(markup)))
                        {
                            supportOTP.Add(item);
                        }
                    }
                }

                // The default body picks the path. A non-MCP body returns the first qualifying ID
                // in group order; an MCP body matches the SPI flash size.
                var body = OtpManager.GetBody(BinFile.Chip.OtpPN);

                if (!body.IsMCP)
                {
                    // If nothing qualifies for a non-MCP body, control reaches the failure return
                    // at the end, and Execute uses OtpPN.
                    if (supportOTP.Count != 0)
                    {
                        return Tuple.Create(true, supportOTP[0]);
                    }
                }
                else
                {
                    // 针对 MCP 芯片的情况进行特殊处理

                    var raw = BinFile.GetRawData(RawDataType.SPI);

                    // Missing SPI data or an unreadable embedded file reports success with
                    // OTP_NULL, so Execute returns OTP_NULL instead of the default.
                    if (!raw.Ok)
                    {
                        return Tuple.Create(true, OtpManager.OTP_NULL);
                    }

                    // QDPH
                    {
                        // The SPI raw data is parsed as a bin file in its own right. Its inner SPI
                        // data replaces the outer buffer, and that inner length is what is
                        // compared with the flash ROM.
                        using var stream = new System.IO.MemoryStream(raw.Buffer.ToArray());
                        var result_1 = BinFileManager.Read(stream, true);
                        if (!result_1.IsReadOk)
                        {
                            return Tuple.Create(true, OtpManager.OTP_NULL);
                        }
                        raw = result_1.BinFile.GetRawData(RawDataType.SPI);
                    }

                    var current_rom = raw.Buffer.Length;

                    // 双 SPI Flash 类型的芯片不可用于推荐
                    if (supportOTP.Contains(OtpId.NX1HPORT_QPDH_EVE03))
                    {
                        supportOTP.Remove(OtpId.NX1HPORT_QPDH_EVE03);
                    }

                    // 若当前 OTP 支持 QUAD, 则所有可用的 OTP 均可被推荐
                    // 若当前 OTP 不支持 QUAD, 则只推荐不支持 QUAD 的 OTP

                    var sameBodyOtps = OtpManager.GetBodies(BinFile.Chip.ChipFamily).Where(otp => supportOTP.Contains(otp.Id)
                        && (body.Supports(OtpFunction.QUAD) || !body.Supports(OtpFunction.QUAD) && !otp.Supports(OtpFunction.QUAD))).ToArray();

                    // Sorted by SPI flash ROM in ascending order, so the first body whose ROM is
                    // at least the inner SPI length is the smallest that fits.
                    Array.Sort(sameBodyOtps, (opt1, opt2) => opt1.SPIFlash.ROM - opt2.SPIFlash.ROM);

                    foreach (var otp in sameBodyOtps.Where(otp => otp.SPIFlash.ROM >= current_rom))
                    {
                        return Tuple.Create(true, otp.Id);
                    }

                    // Every candidate flash is smaller than the inner SPI data, or no candidate
                    // survived the QUAD filter.
                    return Tuple.Create(true, OtpManager.OTP_NULL);
                }
                // Reached only by a non-MCP body with no qualifying group member.
                return Tuple.Create(false, OtpManager.OTP_NULL);
            }

            return Tuple.Create(false, OtpManager.OTP_NULL);
        }

        /// <summary>
        /// 在 NY8 芯片中，支持的内容名称并不是 License
        /// </summary>
        /// <returns></returns>
        private static Tuple<bool, OtpId> NY8_Groups()
        {
            // Always reports failure, so NY8 and NY8A chips fall back to the chip's default OtpPN.
            return Tuple.Create(false, OtpManager.OTP_NULL);
        }
    }
}
