/*
 * Linker segment yielding bytes, with alignment, size, intermediate-code conversion, and separate
 * load and run memory names and ROM offsets.
 */
namespace Quaneno.Assembly.Linker.Core
{
    using System.Collections.Generic;

    internal interface ISegment : IGetByteable
    {
        int GetAlignment();

        string GetLoadMemoryName();

        string GetRunMemoryName();

        int GetSize();

        LinkedList<IntermediateCode> ConvertToIntermediateCode(ILinkerErrorCollect ec, IDisaICode disa);

        int OffsetOfLoadRom { get; }

        int OffsetOfRunRom { get; }
    }
}
