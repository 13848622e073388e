/*
 * Gives a read-only summary of a conversion: the patches used, the counts of channels, patches and
 * marks, the highest marker number, and four usage flags.
 */
namespace Quaneno.Md2FileConverter
{
    public interface IMd2FileConvertedInfoProvider
    {
        IPatchCollection UsedPatches { get; }

        int UsedChannelCount { get; }

        int UsedPatchCount { get; }

        int UsedMarkCount { get; }

        int UsedMaxMarkerNumber { get; }

        bool UsedAdsr { get; }

        bool UsedAd { get; }

        bool UsedSr { get; }

        bool UsedTenuto { get; }
    }
}
