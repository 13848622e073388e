/*
 * Binds ChipFamily.NY2A to the ASIC mask-ROM base and adds no overrides.
 */
namespace Quaneno.Core {
    internal class NY2AsicProfile : AsicMaskRomProfileBase {
        internal NY2AsicProfile() : base(ChipFamily.NY2A) {
        }
    }
}
