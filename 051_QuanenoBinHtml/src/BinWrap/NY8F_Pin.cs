/*
 * Pairs a PinType with an IOption, passing both unchanged to AbstractPin without adding behavior.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.BinWrap
{
    internal class NY8F_Pin : AbstractPin
    {
        public NY8F_Pin(
            PinType pinType,
            IOption pin
            )
            : base(pinType, pin)
        {
        }
    }
}
