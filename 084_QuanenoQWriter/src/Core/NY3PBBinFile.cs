/*
 * Describes a bin file for the NY3P chip family. It answers the writer's questions from the
 * wrapped BinFile and the shared OTP and bin-file managers: which flash size to suggest, which OTP
 * parts the file can be written to, whether to ask about the LVR voltage, and which warnings to
 * show. Each property is recomputed on every access, and nothing is cached. SupportOtpList narrows
 * a fixed candidate list by chip series and generation. RecommandIcText then crosses that list
 * with the recommended OTP's family. IsNY3PDBinFile and IsNY3PEBinFile decide which series get
 * OTP-based recommendations and EV warnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{

    /// <summary>
    /// NY3PBBinFile
    /// </summary>
    internal class NY3PBBinFile : absBinFile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NY3PBBinFile" /> class.
        /// </summary>
        /// <param name="binFile">The bin file.</param>
        public NY3PBBinFile(IBinFile binFile, string filePath) : base(binFile,filePath)
        {
        }
        /// <summary>
        /// Recomandes the fdb.
        /// </summary>
        public override string RecommendedFDB
        {
            get
            {
                // The byte length of the main EV buffer is the only input to the flash-size
                // choice.
                BinBufferResult evRequest = BinFile.GetEvBuffer(EvId.EvMain, new WriterConfigData(BinFile));
                if (evRequest.Ok)
                {
                    long evSize = evRequest.Buffer.Length;
                    // Each candidate size in megabits is turned into bytes as M*1024*1024/8,
                    // giving 262144, 524288 and 1048576. The sizes are ascending, so the first one
                    // that fits wins. For example, 300000 bytes is too big for 262144 but fits
                    // 524288, so the result is 4.
                    var result = new[] { 2, 4, 8 }.Select(flashSizeM => new { flashSizeM, flashSizeByte = flashSizeM * 1024 * 1024 / 8 })
                        .Where(e => evSize <= e.flashSizeByte)
                        .Select(e => e.flashSizeM).FirstOrDefault();
                    // FirstOrDefault yields 0 when the buffer is larger than 1048576 bytes, so an
                    // oversized buffer falls through to "N/A".
                    if (result > 0)
                    {
                        // The "00" format pads the size, so 4 gives "<base>-04".
                        return $"{BaseRecommendedFDB}-{result:00}";
                    }
                }
                return "N/A";
            }
        }
        /// <summary>
        /// Recomandes the otp.
        /// </summary>
        public override string RecommendedOTP => RecommandIcText();

        /// <summary>
        /// Gets the recommmend ic text.
        /// </summary>
        protected override string RecommandIcText()
        {
            // Takes the OTP recommended for this file, then gathers every body in the same family
            // as candidates.
            Otp otp = OtpManager.GetBody(BinFileManager.RecommendedOtp(BinFile));
            var icList = OtpManager.GetBodies(otp.Family).ToList();
            List<string> result = new System.Collections.Generic.List<string>();
            foreach (var ic in icList)
            {
                // An IC is kept only if it matches the recommended part's ROM size, appears in
                // SupportOtpList and is neither Gen1 nor Gen4. SupportOtpList rebuilds its
                // filtered list on each evaluation here.
                if(ic.RomSizeInByte == otp.RomSizeInByte
                    && SupportOtpList.Contains(ic.Id)
                    && ic.Generation != ChipGeneration.Gen1
                    && ic.Generation != ChipGeneration.Gen4)
                {
                    result.Add(ic.Id.GetDescription());
                }
            }
            // The descriptions are sorted with the default string comparer, so the joined text
            // does not depend on the order GetBodies returns.
            result.Sort();
            if (result.Count > 0)
            {
                return string.Join(" / ",result);
            }
            // If no family member qualifies, the text falls back to the single recommended part's
            // description, or "N/A".
            return BaseRecommendedOTP;

        }
        /// <summary>
        /// Gets the recommand text.
        /// </summary>
        /// <value>The recommand text.</value>
        public override string BaseRecommendedOTP
        {
            get
            {
                OtpId otpId = BinFileManager.RecommendedOtp(BinFile);
                if (otpId != OtpId.Unknown)
                {
                    return otpId.GetDescription();
                }
                return "N/A";
            }
        }
        internal bool IsNY3PDBinFile
        {
            // The D check matches only NY3PxxxD.
            get => new[] { ChipSeries.NY3PxxxD }.Any(item => item == BinFile.Chip.ChipSeries);
        }
        internal bool IsNY3PEBinFile
        {
            // The E check covers both NY3PxxxE and NY3PxxxEF.
            get => new[] { ChipSeries.NY3PxxxE, ChipSeries.NY3PxxxEF }.Any(item => item == BinFile.Chip.ChipSeries);
        }
        public override bool HasRecommendedIC
        {
            get
            {
                // D and E series files are judged by their OTP recommendation. Every other series
                // is judged by its mask ROM recommendation.
                if (IsNY3PDBinFile || IsNY3PEBinFile)
                {
                    return BinFileManager.RecommendedOtp(BinFile) != OtpId.Unknown;
                }
                return BinFileManager.RecommendedMask(BinFile) != MaskRomId.Unknown;
            }
        }
        /// <summary>
        /// Supports the trim setting.
        /// </summary>
        /// <value>if set to <c>true</c> [support trim setting].</value>
        public override bool SupportTrimSetting => true;

        /// <summary>
        /// Supports the otp list.
        /// </summary>
        /// <value>The support otp list.</value>
        public override OtpId[] SupportOtpList
        {
            get
            {
                // Each candidate id is mapped to its Otp body, so the filters below can read
                // Generation and PinCount.
                var query = new List<OtpId> { OtpId.NY3P032I, OtpId.NY3P042C, OtpId.NY3P042I, OtpId.NY3P067D,
                    OtpId.NY3P083E, OtpId.NY3P083E_P32, OtpId.NY3P083E_T40, OtpId.NY3P533E, OtpId.NY3P533E_onePWM, OtpId.NY3P1622C,
                    OtpId.NY3P1622C_onePWM, OtpId.NY3P2733E, OtpId.NY3P2733E_onePWM, OtpId.NY3P3822C, OtpId.NY3P3822C_onePWM,
                    OtpId.NY3P3822C_X, OtpId.NY3P4833E, OtpId.NY3P4833E_onePWM, OtpId.NY3P4833E_pinRst, OtpId.NY3P5822C,
                    OtpId.NY3P5822C_pinRst, OtpId.NY3P6833E, OtpId.NY3P6833E_pinRst}.Select(item => OtpManager.GetBody(item));
                // For E and EF series, All over the one-element array reduces to a plain equality,
                // so only Gen5 parts survive.
                if (new[] { ChipSeries.NY3PxxxE, ChipSeries.NY3PxxxEF }.Any(item => item == BinFile.Chip.ChipSeries))
                {
                    query = query.Where(item => new[] { ChipGeneration.Gen5 }.All(generation => item.Generation == generation));
                }
                else
                {
                    // For other series, Gen5 parts are dropped unless the chip is NY3PxxxB or
                    // NY3PxxxDx and the part has at least 3 pins. Non-Gen5 parts always pass.
                    query = query.Where(item => new[] { ChipGeneration.Gen5 }.All(generation => item.Generation != generation || (new[] { ChipSeries.NY3PxxxB, ChipSeries.NY3PxxxDx }.Any(series => series == this.Chip.ChipSeries) && item.PinCount >= 3)));
                    // NY3PxxxD files additionally exclude Gen1 parts.
                    if (Chip.ChipSeries == ChipSeries.NY3PxxxD)
                    {
                        query = query.Where(item => item.Generation != ChipGeneration.Gen1);
                    }
                }
                // The deferred query runs here, and the result keeps the candidate list's order.
                return query.Select(item => item.Id).ToList().ToArray();
            }
        }
        /// <summary>
        /// Uknowns the default otp identifier.
        /// </summary>
        /// <value>The uknown default otp identifier.</value>
        public override OtpId UnknownDefaultOtpId => OtpId.NY3P042C;

        /// <summary>
        /// Determines whether this instance is select multi otp.
        /// </summary>
        public override bool IsSelectMultiOtp => true;

        /// <summary>
        /// Determines whether [is support PWM anti noise].
        /// </summary>
        public override bool SupportPwmAntiNoise => true;

        /// <summary>
        /// Uses the otp configuration file.
        /// </summary>
        /// <param name="otp">The otp.</param>
        public override bool UseOtpConfigFile(Otp otp)
        {
            return false;
        }
        public override Tuple<bool, VoltageType> ShowLvrQuestion(Otp otp)
        {
            // The LVR question applies only to Gen4 targets.
            if (otp.Generation != ChipGeneration.Gen4)
            {
                return new Tuple<bool, VoltageType>(false, VoltageType.Unknown);
            }
            // A flash size option set to Sw2M suppresses the question. If the flash size option is
            // absent, the check continues.
            if (TryGetOption(OptionItem.NY3P_Flash_Size, out Option<SwitchType> swOption) && swOption.Value == SwitchType.Sw2M)
            {
                return new Tuple<bool, VoltageType>(false, VoltageType.Unknown);
            }

            // Without an LVR option there is nothing to ask about.
            if(!TryGetOption(OptionItem.NY3P_LVR, out Option<VoltageType> option))
            {
                return new Tuple<bool, VoltageType>(false, VoltageType.Unknown);
            }
            var voltageType = option.Value;
            // Only V225, V275 and V325 trigger the question, and the chosen voltage is returned
            // with it. For example, V275 gives (true, V275), while any other value gives (false,
            // Unknown).
            if (new[] { VoltageType.V225, VoltageType.V275, VoltageType.V325 }.Contains(voltageType))
            {
                return new Tuple<bool, VoltageType>(true, option.Value);
            }
            return new Tuple<bool, VoltageType>(false, VoltageType.Unknown);
        }

        public override Tuple<bool, FdbPreviewResult> FdbWarningMessage(Ev ev, DateTime remindDate)
        {
            // Only D and E series files can produce an EV warning.
            if (IsNY3PDBinFile || IsNY3PEBinFile)
            {
                // check whether need to download warn message
                var result = BinFileUtility.DownloadNY3EVWarning(BinFile);
                // Item1 says whether a warning applies. Each key/value pair in Item2 becomes one
                // line formatted through OptionWarning.
                if (result.Item1)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (var item in result.Item2)
                    {
                        sb.AppendLine(string.Format(MessageTable.OptionWarning, item.Key, item.Value));
                    }
                    // The closing line names the series and the base recommended FDB.
                    sb.AppendLine(string.Format(MessageTable.FdbWarning, IsNY3PDBinFile ? "NY3PxxxD" : "NY3PxxxE", BaseRecommendedFDB));
                    return new Tuple<bool, FdbPreviewResult>(true, new FdbPreviewResult(PreviewResultType.Warning, sb.ToString(), ev, ""));
                }
            }
            // With no warning, an Ok result with empty text is returned, and the first item is
            // false.
            return new Tuple<bool, FdbPreviewResult>(false, new FdbPreviewResult(PreviewResultType.Ok, string.Empty, ev, ""));
        }

        public override Tuple<string, bool> ShowOtpWarningMessage(Otp targetOtp)
        {
            // Item1 from DownloadNY3OtpWarning decides whether its text in Item2 is shown.
            var isDWarnMessage = BinFileUtility.DownloadNY3OtpWarning(BinFile, targetOtp);
            if (isDWarnMessage.Item1)
            {
                return new Tuple<string, bool>(isDWarnMessage.Item2, true);
            }
            return new Tuple<string, bool>(string.Empty, false);
        }
    }
}
