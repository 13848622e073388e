/*
 * Wraps an IBinFile with its ConfigData and optional OtpId, forwarding all three to BinFileWrap
 * unchanged.
 */
using Quaneno.Core;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.BinWrap
{
    internal class NY8F_BinfileWrap : BinFileWrap
    {
        public NY8F_BinfileWrap(
            IBinFile binfile,
            ConfigData config,
            OtpId? otpid
            )
            : base(binfile, config, otpid)
        {
        }
    }
}
