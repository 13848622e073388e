/*
 * Build result reporting RAM use against its maximum; the IRAM pair is settable, unlike the RAM
 * pair.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    public interface IRamUsageBuildingResult : IExtraResult
    {
        int RamSizeInByte { get; }
        int MaxRamSizeInByte { get; }
        int MaxIRAMSizeInByte { get; set; }
        int UsedIRAMSizeInByte { get; set; }
    }
}
