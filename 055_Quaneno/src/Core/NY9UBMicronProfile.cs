/*
 * Binds ChipFamily.NY9UB to the Micron mask-ROM base, and its CreatePin override returns
 * NY9UBMicronPin for the port and feet.
 */
namespace Quaneno.Core {
    internal class NY9UBMicronProfile : MicronMaskRomProfileBase {
        internal NY9UBMicronProfile() : base(ChipFamily.NY9UB) {
        }

        internal override MicronPin CreatePin(MicronPort port, int feet) {
            return new NY9UBMicronPin(port, feet);
        }
    }
}
