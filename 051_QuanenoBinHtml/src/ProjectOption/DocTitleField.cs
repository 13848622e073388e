/*
 * Builds the document title from the subclass's tool name, an IC name chosen by build type, a
 * space, and a doc-type suffix. Mask builds use the chip's own mask id or the recommended mask,
 * and OTP builds use the setting's OTP id, filled from the recommended OTP when unset. Builds
 * without the coder use that OTP id in writer-export mode, otherwise the chip name mapped to an
 * OTP or mask id where one is known. Each name goes through the message lookup, and a missing
 * recommendation throws.
 */
using System.Text;
using Quaneno.Core;

namespace Quaneno.Bin.Html.ProjectOption
{
    internal abstract class DocTitleField : AbstractProjectOption
    {
        private readonly ConfigData _config;

        protected abstract string GetToolName();

        protected DocTitleField(ConfigData config) : base(config)
        {
            _config = config;
        }

        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            StringBuilder stringBuilder = new StringBuilder();

            string toolName = MessageFactory.GetText(GetToolName());
            stringBuilder.Append(toolName);

            // Other build types add no IC name, and doc types other than the three listed add no
            // suffix, leaving only the trailing space.
            BuildType buildType = _config.BuildType;
            switch (buildType)
            {
                case BuildType.NotNyCoder:
                    if (_config.NYCoderSetting != null && _config.NYCoderSetting.QWriterExport)
                    {
                        stringBuilder.Append(GetIcNameOtp(binfile));
                    }
                    else
                    {
                        stringBuilder.Append(GetIcNameOtpOrMask(binfile));
                    }

                    break;
                case BuildType.Mask:
                    stringBuilder.Append(GetIcNameMask(binfile));
                    break;
                case BuildType.Otp:
                    stringBuilder.Append(GetIcNameOtp(binfile));
                    break;
            }

            stringBuilder.Append(" ");

            DocType docType = _config.DocType;

            switch (docType)
            {
                case DocType.CheckListTable:
                    stringBuilder.Append("Check List");
                    break;
                case DocType.ConfirmMa:
                case DocType.InternalConfirmTable:
                    stringBuilder.Append("Confirm Table");
                    break;
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// A mask chip names itself through its mask part number; otherwise the recommended mask
        /// for the raw binary is used.
        /// </summary>
        private string GetIcNameMask(IBinFileWrap binfile)
        {
            if (binfile.GetChip().IsMaskChip)
            {
                return MessageFactory.GetText($"{MaskRomManager.GetBody(binfile.GetChip().MaskPN).Id}");
            }

            var id = BinFileManager.RecommendedMask(binfile.BinFile);
            if (id == MaskRomId.UNKNOWN)
            {
                throw new NoRecommendedIcException(NoRecommendedIcException.IcType.Mask);
            }

            return MessageFactory.GetText($"{id}");
        }

        private string GetIcNameOtp(IBinFileWrap binfile)
        {
            // The recommended OTP is written back into the shared setting, so fields evaluated
            // afterwards that read OtpId see it.
            if (_config.NYCoderSetting != null && _config.NYCoderSetting.OtpId == null)
            {
                var id = binfile.GetRecommendedOtp();
                if (id == OtpId.UNKNOWN)
                {
                    throw new NoRecommendedIcException(NoRecommendedIcException.IcType.Otp);
                }

                _config.NYCoderSetting.OtpId = id;
            }

            return MessageFactory.GetText($"{_config.NYCoderSetting.OtpId}");
        }

        /// <summary>
        /// Looks up the chip name as an OTP first and only then as a mask; if neither is known, the
        /// chip name itself is used.
        /// </summary>
        private string GetIcNameOtpOrMask(IBinFileWrap binfile)
        {
            string icName = binfile.GetChip().ChipName;

            Otp otp = OtpManager.GetBody(icName);

            if (otp.Id != OtpId.UNKNOWN)
            {
                icName = otp.Id.ToString();
            }
            else
            {
                var mask = MaskRomManager.GetBody(icName);
                if (mask.Id != MaskRomId.UNKNOWN)
                {
                    icName = mask.Id.ToString();
                }
            }

            return MessageFactory.GetText(icName);
        }
    }
}
