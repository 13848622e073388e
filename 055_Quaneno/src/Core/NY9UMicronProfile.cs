/*
 * Binds ChipFamily.NY9UA to the Micron mask-ROM base, and its CreatePin override builds
 * NY9UMicronPin from port and feet.
 */
namespace Quaneno.Core {
    internal class NY9UMicronProfile : MicronMaskRomProfileBase {
        internal NY9UMicronProfile() : base(ChipFamily.NY9UA) {
        }

        internal override MicronPin CreatePin(MicronPort port, int feet) {
            return new NY9UMicronPin(port, feet);
        }
    }
}
