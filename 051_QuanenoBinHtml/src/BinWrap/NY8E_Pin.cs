/*
 * Pin class adding no members or behaviour of its own to AbstractPin.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.BinWrap
{
    internal class NY8E_Pin:AbstractPin
    {
        public NY8E_Pin(PinType pinType, IOption pin)
            : base(pinType, pin)
        {
        }
    }
}
