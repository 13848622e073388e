/*
 * Linker section that is referenced, yields bytes and can be cloned; it has alignment and size, a
 * layout flag, a ROM offset, and its segment with its offset inside it.
 */
namespace Quaneno.Assembly.Linker.Core
{
    using System;
    using System.Collections.Generic;

    internal interface ISection : IReferencedObject, IGetByteable, ICloneable
    {
        int GetAlignment();

        int GetSize();

        LinkedList<IntermediateCode> ConvertToIntermediateCode(ILinkerErrorCollect ec, IDisaICode disa);

        bool IsLayouted { get; }

        int OffsetOfRom { get; }

        int OffsetOfSegment {get; set;}

        ISegment Segment {get; set;}
    }
}
