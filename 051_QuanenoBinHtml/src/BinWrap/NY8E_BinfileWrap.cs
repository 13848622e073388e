/*
 * Passes a bin file, config and optional OtpId unchanged to BinFileWrap, adding no behaviour.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.Bin.Html.BinWrap
{
    internal class NY8E_BinfileWrap : BinFileWrap
    {
        public NY8E_BinfileWrap(IBinFile binfile, ConfigData config, OtpId? otpid)
            : base(binfile, config, otpid)
        {
        }
    }
}
