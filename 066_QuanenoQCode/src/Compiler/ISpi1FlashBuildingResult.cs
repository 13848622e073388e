/*
 * Build result for SPI1 flash: used and maximum bytes, with itemised usage entries.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler
{
    public interface ISpi1FlashBuildingResult : IExtraResult
    {
        int UsedSpiSizeInByte { get; }
        int MaxSpiSizeInByte { get; }
        IEnumerable<IRomUsage> UsageDetails { get; }
    }
}
