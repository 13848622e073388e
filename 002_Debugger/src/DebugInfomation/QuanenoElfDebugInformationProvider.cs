/*
 * Wraps one ELF parser created in the constructor and answers every lookup through it. Each query
 * first checks the parser's AlreadyParsed flag and returns false with default outputs (-1, null or
 * empty strings) until ParseDebugInformation has succeeded. The overload that takes a listing file
 * and a debug-information file throws, so callers must pass the ELF file name.
 */
using System.Collections.Generic;

namespace Debugger.DebugInfomation
{
    /// <summary>
    /// ELF-backed provider that delegates to QuanenoElfFileParser and only reports success after a
    /// successful parse.
    /// </summary>
    public class QuanenoElfDebugInformationProvider : DebugInformationProviderBase
    {
        public QuanenoElfDebugInformationProvider()
        {
            _elfFileParser = new QuanenoElfFileParser();
            _alreadyParsed = false;
        }

        public override bool ParseDebugInformation(string elfFileName)
        {
            // Once a parse succeeds, later calls return true without reading again, even when
            // given a different file name.
            if (_alreadyParsed)
            {
                return true;
            }

            if (string.IsNullOrEmpty(elfFileName))
            {
                return false;
            }

            // The provider's own flag mirrors the parser's result, so after a failure the next
            // call tries again.
            _alreadyParsed = _elfFileParser.ParseElfFile(elfFileName);
            return _alreadyParsed;
        }

        public override bool ParseDebugInformation(string listingFileName, string debugInfoFileName)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Only reports whether the ELF file has been parsed; no disassembly is produced or stored
        /// here.
        /// </summary>
        public override bool GetDisassemblerInfo()
        {
            if (_elfFileParser == null || !_elfFileParser.AlreadyParsed)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The first symbol whose name matches, ignoring case, supplies the value and type, which
        /// stay empty on failure.
        /// </summary>
        public override bool GetSymbolInfo(string symbolName, out string value, out string type)
        {
            value = string.Empty;
            type = string.Empty;

            if (_elfFileParser == null || !_elfFileParser.AlreadyParsed)
            {
                return false;
            }

            List<SymbolInfo> symbolInfos;
            if (!_elfFileParser.GetSymbolInfo(out symbolInfos))
            {
                return false;
            }

            foreach (var symbolInfo in symbolInfos)
            {
                if (string.Compare(symbolInfo.SymbolName, symbolName,
                    System.StringComparison.OrdinalIgnoreCase) == 0)
                {
                    value = symbolInfo.SymbolValue;
                    type = symbolInfo.SymbolType;
                    return true;
                }
            }

            return false;
        }

        public override bool GetSourceLineByPc(int pcValue, out int sourceLine, out int fileIndex, out bool needJump)
        {
            if (_elfFileParser == null || !_elfFileParser.AlreadyParsed)
            {
                sourceLine = -1;
                fileIndex = -1;
                needJump = false;
                return false;
            }

            return _elfFileParser.GetSourceLineByPc(pcValue, out sourceLine, out fileIndex, out needJump);
        }

        public override bool GetPcBySourceLine(int fileIndex, int sourceLine, out int[] pcValue)
        {
            if (_elfFileParser == null || !_elfFileParser.AlreadyParsed)
            {
                pcValue = null;
                return false;
            }

            return _elfFileParser.GetPcBySourceLine(fileIndex, sourceLine, out pcValue);
        }

        public override bool GetFileNameByIndex(int fileIndex, out string fileName)
        {
            if (_elfFileParser == null || !_elfFileParser.AlreadyParsed)
            {
                fileName = null;
                return false;
            }

            return _elfFileParser.GetFileNameByIndex(fileIndex, out fileName);
        }

        /// <summary>
        /// Failure yields fileIndex -1, the same value the ELF parser uses for not found.
        /// </summary>
        public override bool GetFileIndexByFileName(string fileName, out int fileIndex)
        {
            if (_elfFileParser == null || !_elfFileParser.AlreadyParsed)
            {
                fileIndex = -1;
                return false;
            }

            return _elfFileParser.GetFileIndexByFileName(fileName, out fileIndex);
        }

        private readonly IElfFileParser _elfFileParser;
    }
}
