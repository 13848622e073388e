/*
 * Linker memory area built from segments added at offsets, with a page size and usage map; its
 * contents come as bytes with or without padding, or as intermediate code through a disassembler.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Linker.Core.Relocs;


namespace Quaneno.Assembly.Linker.Core
{
    internal interface IMemory : IGetByteable
    {
        int PageSize { get; }

        /// <summary>
        /// not including padding 0xff
        /// </summary>
        byte[] GetBytesNoPadding(ILinkerErrorCollect ec);

        LinkedList<IntermediateCode> ConvertToIntermediateCode(ILinkerErrorCollect ec, IDisaICode disa);

        void AddSegment(int offset, ISegment segment);

        IList<ISegment> Segments { get; }

        IMemUsage Usage { get; }
    }
}
