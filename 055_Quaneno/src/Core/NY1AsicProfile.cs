/*
 * Binds ChipFamily.NY1A to the ASIC mask-ROM base, with a CreatePin override that returns
 * NY1AsicPin. That pin subclass adds nothing and passes port type, feet and mode to AsicPin.
 */
namespace Quaneno.Core {
    internal class NY1AsicProfile : AsicMaskRomProfileBase {
        internal NY1AsicProfile() : base(ChipFamily.NY1A) {
        }

        internal override AsicPin CreatePin(
            AsicPortType portType,
            int feet,
            AsicPortModeType asicPortModeType)
        {
            return new NY1AsicPin(portType, feet, asicPortModeType);
        }
    }

    public class NY1AsicPin: AsicPin {
        internal NY1AsicPin(AsicPortType portType, int feet, AsicPortModeType portModeType) 
            : base(portType, feet, portModeType) {
        }
    }
}
