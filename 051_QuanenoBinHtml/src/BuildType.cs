/*
 * Lists the three build kinds: NotNyCoder, Mask and Otp.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.BinWrap;
using Quaneno.Bin.Html.Config;
using Quaneno.Bin.Html.Config.details;
using Quaneno.Core;

namespace Quaneno.Bin.Html
{
    public enum BuildType
    {
        NotNyCoder,
        Mask,
        Otp
    }
}
