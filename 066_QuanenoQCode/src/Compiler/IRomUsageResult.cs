/*
 * Build result summarising ROM use: the total, data and program parts, and the program and overall
 * maximums. Each size is given both in bytes and in words, and UsageDetails carries the itemised
 * entries.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    public interface IRomUsageResult : IExtraResult
    {
        Int32 TotalRomSizeInByte { get; }

        Int32 TotalRomSizeInWord { get; }

        Int32 DataRomSizeInByte { get; }

        Int32 DataRomSizeInWord { get; }

        Int32 ProgramRomSizeInByte { get; }

        Int32 ProgramRomSizeInWord { get; }

        Int32 MaxProgramRomSizeInByte { get; }

        Int32 MaxProgramRomSizeInWord { get; }

        Int32 MaxRomSizeInByte { get; }

        Int32 MaxRomSizeInWord { get; }

        IEnumerable<IRomUsage> UsageDetails { get; }
    }
}
