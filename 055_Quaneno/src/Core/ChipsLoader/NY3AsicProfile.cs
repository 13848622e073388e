/*
 * ASIC profile shared by the NY3A, NY3B, NY3L, NY3M and NY3W families, which takes the family as
 * an argument; it cannot create pins, and the loader never asks it to.
 */
using System;
using Quaneno.Chips.Asics;

namespace Quaneno.Core.ChipsLoader
{
    internal class NY3AsicProfile : AsicMaskRomProfileBase
    {
        internal NY3AsicProfile(ChipFamily family, ChipSeries series):
            base(family, series) { }

        internal override AsicPin CreatePin(AsicPortType portType, int feet, AsicPortModeType asicPortModeType)
        {
            throw new NotSupportedException();
        }
    }
}
