/*
 * Binds ChipFamily.NY7A to the Micron mask-ROM base, and its CreatePin override builds
 * NY7MicronPin from port and feet.
 */
namespace Quaneno.Core {
    internal class NY7MicronProfile : MicronMaskRomProfileBase {
        internal NY7MicronProfile()
            : base(ChipFamily.NY7A) {
        }

        internal override MicronPin CreatePin(MicronPort port, int feet) {
            return new NY7MicronPin(port, feet);
        }
    }
}
