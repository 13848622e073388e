/*
 * ASIC profile fixed to family NY1A; the loader calls its CreatePin for every <pin> element,
 * building an NY1AsicPin from the port type, feet and mode.
 */
using Quaneno.Chips.Asics;

namespace Quaneno.Core.ChipsLoader
{
    internal class NY1AsicProfile : AsicMaskRomProfileBase
    {
        internal NY1AsicProfile(ChipSeries series) : base(ChipFamily.NY1A, series) { }

        internal override AsicPin CreatePin(
            AsicPortType portType,
            int feet,
            AsicPortModeType asicPortModeType)
        {
            return new NY1AsicPin(portType, feet, asicPortModeType);
        }
    }
}
