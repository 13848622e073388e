/*
 * Builds NY8A-family mask-ROM profiles for a chip series and copies them, carrying over the
 * series, bus widths, reserved ROM range, cloned pins and supported functions.
 */
using System;
using System.Linq;

namespace Quaneno.Core.ChipsLoader
{
    internal class NY8MicronProfile : MicronMaskRomProfileBase
    {
        internal NY8MicronProfile(ChipSeries series)
            : base(ChipFamily.NY8A, series)
        {
        }

        /// <summary>
        /// Overrides the base pin factory so this profile gets NY8MicronPin instances.
        /// </summary>
        internal override MicronPin CreatePin(MicronPort port, int feet)
        {
            return new NY8MicronPin(port, feet);
        }
        internal NY8MicronProfile Clone()
        {
            NY8MicronProfile profile = new NY8MicronProfile(Series)
            {
                RomBusWidth = RomBusWidth,
                RamBusWidth = RamBusWidth,
                ReservedRomStartAddress = ReservedRomStartAddress,
                ReservedRomEndAddress = ReservedRomEndAddress
            };
            // Adds a Clone of each pin rather than the pin itself.
            foreach (NY8MicronPin pin in Pins)
                profile.AddPin(pin.Clone());
            // Tests every HardwareFunction value against this profile's Supports and adds each one
            // that passes to the copy.
            foreach (HardwareFunction function in Enum.GetValues(typeof(HardwareFunction)).Cast<HardwareFunction>().Where(Supports))
                profile.AddFunction(function);
            return profile;
        }
    }
}
