/*
 * ROM usage report entry sized in words and bytes; DetailUsages nests further entries of the same
 * kind into a tree.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    public interface IRomUsage
    {
        String DisplayName { get; }
        Int64 RomSizeInWord { get; }
        Int64 RomSizeInByte { get; }
        IEnumerable<IRomUsage> DetailUsages { get; }
        String Text { get; }
    }
}
