/*
 * Binds ChipFamily.NY9TA to the Micron mask-ROM base, and its CreatePin override builds
 * NY9TMicronPin from port and feet.
 */
namespace Quaneno.Core {
    internal class NY9TMicronProfile : MicronMaskRomProfileBase {
        internal NY9TMicronProfile() : base(ChipFamily.NY9TA) {
        }

        internal override MicronPin CreatePin(MicronPort port, int feet) {
            return new NY9TMicronPin(port, feet);
        }
    }
}
