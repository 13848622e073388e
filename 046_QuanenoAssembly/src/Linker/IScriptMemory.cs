/*
 * Memory entry from a link script: name, type, start, size and page size, Fill with FillVal,
 * output file, segments, and Define and Omission flags.
 */
namespace Quaneno.Assembly.Linker
{
    using System.Collections.Generic;
    internal interface IScriptMemory
    {
        bool Define { get; }
        string File { get; }
        bool Fill { get; }
        int FillVal { get; }
        IList<IScriptSegment> GetSegmentList();
        string Name { get; }
        bool Omission { get; }
        bool Output { get; }        
        int PageSize { get; }
        int Size { get; }
        int Start { get; }
        ScriptMemType Type { get; }
    }
}
