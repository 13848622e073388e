/*
 * Micron profile for the NXP family. CreatePin yields NxpMicronPin objects, and Clone builds a
 * separate profile with the same series, widths, reserved range, cloned pins and functions.
 */
using System;
using System.Linq;

namespace Quaneno.Core.ChipsLoader
{
    internal class NxpMicronProfile : MicronMaskRomProfileBase
    {
        public NxpMicronProfile(ChipSeries series):
            base(ChipFamily.NXP, series)
        { }

        internal override MicronPin CreatePin(MicronPort port, int feet)
        {
            return new NxpMicronPin(port, feet);
        }

        internal NxpMicronProfile Clone()
        {
            var ret = new NxpMicronProfile(Series)
                          {
                              RomBusWidth = RomBusWidth, 
                              RamBusWidth = RamBusWidth,
                              ReservedRomStartAddress = ReservedRomStartAddress,
                              ReservedRomEndAddress = ReservedRomEndAddress
                          };
            // Casting to NxpMicronPin holds for pins made by this class's CreatePin; each pin is
            // passed through its own Clone.
            foreach (NxpMicronPin pin in Pins)
                ret.AddPin(pin.Clone());

            // Rebuilt by testing each HardwareFunction value with Supports, so the copy lists each
            // function once, in enum order.
            foreach(var function in Enum.GetValues(typeof(HardwareFunction)).Cast<HardwareFunction>().Where(Supports))
                ret.AddFunction(function);

            return ret;
        }
    }
}
