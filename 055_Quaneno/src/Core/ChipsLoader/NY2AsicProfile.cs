/*
 * ASIC profile fixed to family NY2A that cannot create pins; the loader builds it from the series
 * alone and never calls CreatePin.
 */
using System;
using Quaneno.Chips.Asics;
using Quaneno.Core;

namespace Quaneno.Core.ChipsLoader
{
    internal class NY2AsicProfile : AsicMaskRomProfileBase
    {
        internal NY2AsicProfile(ChipSeries series) : base(ChipFamily.NY2A, series) { }

        internal override AsicPin CreatePin(AsicPortType portType, int feet, AsicPortModeType asicPortModeType)
        {
            throw new NotSupportedException();
        }
    }
}
