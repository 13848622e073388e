/*
 * Declares the parse, disassembly, symbol, address, line and file-name lookups and the
 * AlreadyParsed flag as abstract, so every concrete debug-information file parser must implement
 * them; it holds no shared state.
 */
using Debugger.DebugInfomation;

namespace Debugger.DebugInfomation
{
    public abstract class DebugInfoFileParserBase : IDebugInfoFileParser
    {
        public abstract bool ParseDebugInfoFile(string fileName);
        public abstract bool GetDisassemblerInfo();
        public abstract bool GetSymbolInfo();
        public abstract bool GetSourceLineByPc(int pcValue, out int sourceLine, out int fileIndex, out bool needJump);
        public abstract bool GetPcBySourceLine(int fileIndex, int sourceLine, out int[] pcValue);
        public abstract bool GetFileNameByIndex(int fileIndex, out string fileName);
        public abstract bool GetFileIndexByFileName(string fileName, out int fileIndex);
        public abstract bool AlreadyParsed { get; }
    }
}
