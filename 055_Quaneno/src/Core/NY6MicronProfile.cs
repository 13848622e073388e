/*
 * Binds ChipFamily.NY6A to the Micron mask-ROM base, and its CreatePin override returns
 * NY6MicronPin for the port and feet.
 */
namespace Quaneno.Core {
    internal class NY6MicronProfile : MicronMaskRomProfileBase {
        public NY6MicronProfile() : base(ChipFamily.NY6A) {
        }

        internal override MicronPin CreatePin(MicronPort port, int feet) {
            return new NY6MicronPin(port, feet);
        }
    }
}
