/*
 * Binds ChipFamily.NY4A to the Micron mask-ROM base, and its CreatePin returns NY4MicronPin for
 * the port and feet.
 */
namespace Quaneno.Core {
    internal class NY4MicronProfile : MicronMaskRomProfileBase {
        internal NY4MicronProfile() : base(ChipFamily.NY4A) {
        }

        internal override MicronPin CreatePin(MicronPort port, int feet) {
            return new NY4MicronPin(port, feet);
        }
    }
}
