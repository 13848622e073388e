/*
 * Memory area from the linker script. It gives the name, start, size, page size and type, the fill
 * and output settings, and the segments placed in it.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Script
{
    internal interface IMemory
    {
        string Name { get; }

        bool Define { get; }

        string File { get; }

        bool Fill { get; }

        int FillVal { get; }

        int PageSize { get; }

        int Size { get; }

        int Start { get; }

        bool Output { get; }

        bool Omission { get; }

        MemType Type { get; }

        IList<ISegment> GetSegmentList();
    }
}
