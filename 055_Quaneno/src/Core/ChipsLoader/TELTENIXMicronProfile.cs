/*
 * Micron profile for the TELTENIX family. Its CreatePin returns null, and its Clone copies only
 * the series, both bus widths and the reserved ROM range.
 */
namespace Quaneno.Core.ChipsLoader
{
    internal class TELTENIXMicronProfile : MicronMaskRomProfileBase
    {
        internal TELTENIXMicronProfile(ChipSeries series) : base(ChipFamily.TELTENIX, series) { }
        internal override MicronPin CreatePin(MicronPort port, int feet)
        {
            return null;
        }

        /// <summary>
        /// The copy starts with empty pin and function lists; only the series and the four integer
        /// settings carry over.
        /// </summary>
        internal TELTENIXMicronProfile Clone()
        {
            return new TELTENIXMicronProfile(Series)
                       {
                           RomBusWidth = RomBusWidth,
                           RamBusWidth = RamBusWidth,
                           ReservedRomStartAddress = ReservedRomStartAddress,
                           ReservedRomEndAddress = ReservedRomEndAddress
                       };
        }
    }
}
