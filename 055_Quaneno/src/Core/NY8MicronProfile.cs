/*
 * Binds ChipFamily.NY8A to the Micron mask-ROM base, and its CreatePin override returns
 * NY8MicronPin for the port and feet.
 */
namespace Quaneno.Core {
    internal class NY8MicronProfile : MicronMaskRomProfileBase {
        internal NY8MicronProfile()
            : base(ChipFamily.NY8A) {
        }

        internal override MicronPin CreatePin(MicronPort port, int feet) {
            return new NY8MicronPin(port, feet);
        }
    }
}
