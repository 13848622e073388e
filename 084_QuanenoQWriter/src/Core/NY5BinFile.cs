/*
 * Describes a bin file for the NY5 chip family. It sizes the recommended flash from the user-page
 * EV buffer and offers a fixed set of NY5P OTP parts. It also decides when to warn about DAC voice
 * output. Gen4 OTP parts use an OTP configuration file. The recommended IC text lists family
 * members of the same ROM size, filtered by whether the chip is a mask chip.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.USBClassLibrary;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QWriter.Core
{
    /// <summary>
    /// NY5BinFile
    /// </summary>
    internal class NY5BinFile : absBinFile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NY5BinFile" /> class.
        /// </summary>
        /// <param name="binFile">The bin file.</param>
        public NY5BinFile(IBinFile binFile, string filePath) : base(binFile, filePath)
        {
        }
        /// <summary>
        /// Recomandes the fdb.
        /// </summary>
        public override string RecommendedFDB
        {
            get
            {
                // The user-page EV buffer's length decides the flash size. A failed request gives
                // "N/A".
                BinBufferResult evRequest = BinFile.GetEvBuffer(EvId.EvUserPage, new WriterConfigData(BinFile));
                if (!evRequest.Ok)
                {
                    return "N/A";
                }
                long evSize = evRequest.Buffer.Length;
                // The candidates 4 to 64 megabits become 524288, 1048576, 2097152, 4194304 and
                // 8388608 bytes, and the smallest one that fits is chosen. For example, 3000000
                // bytes picks 32. Anything above 8388608 bytes yields 0.
                var result = new[] { 4, 8, 16, 32, 64 }
                    .Select(flashSizeM => new { flashSizeM, flashSizeByte = flashSizeM * 1024 * 1024 / 8 })
                    .Where(e => evSize <= e.flashSizeByte)
                    .Select(e => e.flashSizeM).FirstOrDefault();
                if (result > 0)
                {
                    // Sizes under 10 are zero-padded, so 4 gives "<base>-04" and 32 gives
                    // "<base>-32".
                    return $"{BaseRecommendedFDB}-{result:00}";
                }

                return "N/A";
            }
        }
        /// <summary>
        /// Recomandes the otp.
        /// </summary>
        public override string RecommendedOTP => RecommandIcText();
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

        public override bool HasRecommendedIC => true;

        /// <summary>
        /// Supports the trim setting.
        /// </summary>
        /// <value>if set to <c>true</c> [support trim setting].</value>
        public override bool SupportTrimSetting => true;


        /// <summary>
        /// Supports the otp list.
        /// </summary>
        /// <value>The support otp list.</value>
        public override OtpId[] SupportOtpList => new OtpId[]
        {
            OtpId.NY5P024C,
            OtpId.NY5P040C,
            OtpId.NY5P031C,
            OtpId.NY5P026C,
            OtpId.NY5P041C,
            OtpId.NY5P032C,
            OtpId.NY5P025C,
            OtpId.NY5P042C,
            OtpId.NY5P033C,
            OtpId.NY5P027C,
            OtpId.NY5P043C,
            OtpId.NY5P034C,
            OtpId.NY5P028C,
            OtpId.NY5P035C,
            OtpId.NY5P029C,
            OtpId.NY5P036C,
            OtpId.NY5P030C,
            OtpId.NY5P037C,
            OtpId.NY5P039C,
            OtpId.NY5P038C
        };
         /// <summary>
        /// Uknowns the default otp identifier.
        /// </summary>
        /// <value>The uknown default otp identifier.</value>
        public override OtpId UnknownDefaultOtpId => OtpId.NY5P025C;


        /// <summary>
        /// Determines whether this instance is select multi otp.
        /// </summary>
        public override bool IsSelectMultiOtp => true;
        /// <summary>
        /// Uses the otp configuration file.
        /// </summary>
        /// <param name="otp">The otp.</param>
        public override bool UseOtpConfigFile(Otp otp)
        {
            // Only Gen4 targets read an OTP configuration file.
            return otp.Generation == ChipGeneration.Gen4;
        }
        public override Tuple<string, bool> ShowOtpWarningMessage(Otp targetOtp)
        {
            // Targets that support OtpPwm never get the DAC warning.
            if (targetOtp.Supports(OtpFunction.OtpPwm))
            {
                return new Tuple<string, bool>(string.Empty, false);
            }
            // Parses the tool name and version from CreateVersion. A file created by QuanenoIDE at
            // version 5.20 or later skips the warning, while an unparsable version does not.
            if (BinFile.TryGetOption(OptionItem.CreateVersion, out Option<string> versionInfoOption))
            {
                var tool = Quaneno.Bin.Factory.ParseFactory.ParseToolNameToolId(versionInfoOption.Value);
                var version = Quaneno.Bin.Factory.ParseFactory.ParseVersionString(versionInfoOption.Value);
                if (version != null && tool == ToolId.QuanenoIDE && version.CompareTo(5, 20) >= 0)
                {
                    return new Tuple<string, bool>(string.Empty, false);
                }
            }
            // If the voice output option is missing, the DAC message is returned. On every path
            // the second item is false, and only the string carries the message.
            if (!TryGetOption(OptionItem.NY5D_Voice_Output, out Option<VoiceOutputType> option))
            {
                return new Tuple<string, bool>(MessageTable.NY5PJDac, false);
            }
            var voiceOutput = option.Value;
            // DAC and DacAndPwm outputs trigger the message, and any other output returns empty
            // text.
            if (new[] { VoiceOutputType.DAC, VoiceOutputType.DacAndPwm }.Contains(voiceOutput))
            {
                return new Tuple<string, bool>(MessageTable.NY5PJDac, false);
            }
            return new Tuple<string, bool>(string.Empty, false);
        }

        protected override string RecommandIcText()
        {
            // Starts from the recommended OTP and scans every body in its family.
            Otp otp = OtpManager.GetBody(BinFileManager.RecommendedOtp(BinFile));
            var icList = OtpManager.GetBodies(otp.Family).ToList();
            List<string> result = new System.Collections.Generic.List<string>();
            foreach (var ic in icList)
            {
                // A candidate must match the recommended part's ROM size and appear in
                // SupportOtpList.
                if (ic.RomSizeInByte == otp.RomSizeInByte && SupportOtpList.Contains(ic.Id))
                {
                    // For a mask chip every matching part is listed. Otherwise only Gen4 parts are
                    // listed.
                    if (BinFile.Chip.IsMaskChip || (!BinFile.Chip.IsMaskChip && ic.Generation == ChipGeneration.Gen4))
                    {
                        result.Add(ic.Id.GetDescription());
                    }
                }
            }
            // The list is not sorted, so parts appear in the order GetBodies returns them, joined
            // with " / ".
            if (result.Count > 0)
            {
                return string.Join(" / ", result);
            }
            // With no match, the text falls back to the recommended part's description, or "N/A".
            return BaseRecommendedOTP;
        }
    }
}
