/*
 * Pin whose full name is always empty. Option lookups are left to AbstractPin.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.BinWarp
{
    class SpiPin : AbstractPin
    {
        public SpiPin(PinType pinType, IOption pin):base(pinType, pin)
        { }

        public override string GetFullName()
        {
            return string.Empty;
        }
    }
}
