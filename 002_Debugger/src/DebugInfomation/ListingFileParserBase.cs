/*
 * Abstract base for listing-file parsers that declares parse, disassembly, symbol and file-mapping
 * lookups without shared state. Unlike the debug-information parser base, GetPcBySourceLine here
 * yields a single address rather than an array.
 */
using System.Collections.Generic;

namespace Debugger.DebugInfomation
{
    public abstract class ListingFileParserBase : IListingFileParser
    {
        public abstract bool ParseListingFile(string fileName);
        public abstract bool GetDisassemblerInfo(out List<DisassemblerInfo> disassemblerInfos);
        public abstract bool GetSymbolInfo(out List<SymbolInfo> symbolInfos);
        public abstract bool GetSourceLineByPc(int pcValue, out int sourceLine, out int fileIndex, out bool needJump);
        public abstract bool GetPcBySourceLine(int fileIndex, int sourceLine, out int pcValue);
        public abstract bool GetFileNameByIndex(int fileIndex, out string fileName);
        public abstract bool GetFileIndexByFileName(string fileName, out int fileIndex);
        public abstract bool AlreadyParsed { get; }
    }
}
