/*
 * Passes a chip family chosen by the caller straight to the ASIC mask-ROM base.
 */
namespace Quaneno.Core {
    internal class NY3AsicProfile : AsicMaskRomProfileBase {
        internal NY3AsicProfile(ChipFamily family) : base(family) {
        }
    }
}
