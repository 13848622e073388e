/*
 * Builds a document title from three parts: the tool name, then an IC name chosen by build type,
 * then a space and a label chosen by document type. For example, a Mask build of a confirm table
 * yields the tool text, then the mask ID text, then " Confirm Table".
 */
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Bin.Html.Core.Exceptions;

using BI = Quaneno.Bin.Core.OptionItem;

namespace Quaneno.Bin.Html.Core.ProjectOption
{
    internal abstract class DocTitleField : AbstractProjectOption
    {
        private readonly IConfigImp _config;

        protected abstract string GetToolName();

        protected DocTitleField(IConfigImp config) : base(config)
        {
            _config = config;
        }

        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            return GetTitle(binfile);
        }

        private string GetTitle(IBinFileWarp binfile)
        {
            var sb = new System.Text.StringBuilder();

            //Tool name
            string toolname = MessageFactory.GetText(GetToolName());
            sb.Append(toolname);

            // Non-coder builds use the chip's own name. Mask builds use the chip's mask ID when it
            // is a mask chip and the file's recommended mask otherwise. Otp builds use the
            // configured or recommended OTP ID. Any other build type adds no IC part.
            switch (_config.BuildType)
            {
                case BuildType.NotNyCoder:
                    sb.Append(MessageFactory.GetText(binfile.GetChip().ChipName));
                    break;
                case BuildType.Mask:
                    if (binfile.GetChip().IsMaskChip)
                    {
                        string maskStr = EnumEx.GetDescription(MaskRomManager.GetBody(binfile.GetChip().MaskPN).Id);
                        sb.Append(MessageFactory.GetText(maskStr));
                    }
                    else
                    {
                        // When no mask is recommended, no title can be built, so an exception is
                        // thrown instead of writing the INVALID ID.
                        MaskRomId id = BinFileManager.RecommendedMask(binfile.BinFile);
                        if (id == MaskRomId.INVALID)
                        {
                            throw new NoRecommendedIcException(NoRecommendedIcException.IcType.Mask);
                        }

                        string idStr = EnumEx.GetDescription(id);
                        sb.Append(MessageFactory.GetText(idStr));
                    }

                    break;
                case BuildType.Otp:
                    {
                        // Otp builds need a coder config; for any other config type this cast
                        // throws.
                        var cfg = (ICoderConfig) _config;
                        if (!cfg.OtpId.HasValue)
                        {
                            OtpId id = binfile.GetRecommendedOtp();
                            if (id == OtpId.INVALID)
                            {
                                throw new NoRecommendedIcException(NoRecommendedIcException.IcType.Otp);
                            }

                            // Stores the recommended OTP back into the shared config, so later
                            // readers of cfg.OtpId get the same ID and the lookup happens only
                            // once.
                            cfg.OtpId = id;
                        }

                        string idStr = EnumEx.GetDescription(cfg.OtpId);
                        sb.Append(MessageFactory.GetText(idStr));
                    }
                    break;
            }

            sb.Append(" ");

            // Both confirm-table kinds share one label; any other document type leaves the title
            // ending in a space.
            switch (_config.DocType)
            {
                case DocType.ConfirmTable:
                case DocType.InternalConfirmTable:
                    sb.Append("Confirm Table");
                    break;
                case DocType.CheckList:
                    sb.Append("Check List");
                    break;
            }

            return sb.ToString();
        }
    }

}
