/*
 * Binds ChipFamily.NY5A to the Micron mask-ROM base, and its CreatePin override builds
 * NY5MicronPin from port and feet.
 */
namespace Quaneno.Core {
    internal class NY5MicronProfile : MicronMaskRomProfileBase {
        internal NY5MicronProfile()
            : base(ChipFamily.NY5A) {
        }

        internal override MicronPin CreatePin(MicronPort port, int feet) {
            return new NY5MicronPin(port, feet);
        }
    }
}
