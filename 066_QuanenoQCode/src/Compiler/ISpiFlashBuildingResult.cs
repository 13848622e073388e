/*
 * Build result for SPI flash: used and maximum bytes for both the SPI and XIP areas, plus itemised
 * UsageDetails entries.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    public interface ISpiFlashBuildingResult : IExtraResult
    {
        Int32 UsedSpiSizeInByte { get; }
        Int32 MaxSpiSizeInByte { get; }
        Int32 UsedXipSizeInByte { get; }
        Int32 MaxXipSizeInByte { get; }
        IEnumerable<IRomUsage> UsageDetails { get; }
    }
}
