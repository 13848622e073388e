/*
 * Binds ChipFamily.NX1 to the Micron mask-ROM base, and its CreatePin override returns
 * Nx1MicronPin for the port and feet.
 */
namespace Quaneno.Core {
    internal class Nx1MicronProfile : MicronMaskRomProfileBase {
        public Nx1MicronProfile() : base(ChipFamily.NX1) {
        }

        internal override MicronPin CreatePin(MicronPort port, int feet) {
            return new Nx1MicronPin(port, feet);
        }
    }
}
