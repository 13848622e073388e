/*
 * Declares the contracts for reading a program's debug data and answering queries about it.
 * IDebugInformationProvider is the interface callers query. The other three interfaces describe
 * parsers for one input format each: an ELF file, a debug info file or a listing file. A provider
 * is loaded from one ELF file, or from a listing file together with a debug info file. Each lookup
 * returns a success flag and hands back its results through out parameters.
 */
using System.Collections.Generic;

namespace Debugger.DebugInfomation
{
    public interface IDebugInformationProvider
    {
        /// <summary>
        /// Callers can set this on the provider, while the parser interfaces only let them read
        /// their flag.
        /// </summary>
        bool AlreadyParsed { get; set; }

        /// <summary>
        /// QuanenoDebugInformationProvider throws NotSupportedException for this overload and
        /// accepts only the listing and debug info file pair.
        /// </summary>
        bool ParseDebugInformation(string elfFileName);

        bool ParseDebugInformation(string listingFileName, string debugInfoFileName);

        bool GetDisassemblerInfo();

        /// <summary>
        /// 查找指定的符号，并返回其地址和和它的类型
        /// </summary>
        /// <param name="value">该符号的地址</param>
        /// <param name="type">该符号的类型</param>
        bool GetSymbolInfo(string symbolName, out string value, out string type);

        /// <summary>
        /// The returned fileIndex can be turned into a path with GetFileNameByIndex.
        /// </summary>
        bool GetSourceLineByPc(int pcValue, out int sourceLine, out int fileIndex, out bool needJump);

        /// <summary>
        /// One source line can map to several addresses, so the results come back as an array.
        /// </summary>
        bool GetPcBySourceLine(int fileIndex, int sourceLine, out int[] pcValue);

        bool GetFileNameByIndex(int fileIndex, out string fileName);

        bool GetFileIndexByFileName(string fileName, out int fileIndex);
    }

    public interface IElfFileParser
    {
        bool ParseElfFile(string fileName);

        bool GetDisassemblerInfo(out List<DisassemblerInfo> disassemblerInfos);

        bool GetSymbolInfo(out List<SymbolInfo> symbolInfos);

        bool GetSourceLineByPc(int pcValue, out int sourceLine, out int fileIndex, out bool needJump);

        bool GetPcBySourceLine(int fileIndex, int sourceLine, out int[] pcValue);

        bool GetFileNameByIndex(int fileIndex, out string fileName);

        bool GetFileIndexByFileName(string fileName, out int fileIndex);


        bool AlreadyParsed { get; }
    }

    public interface IDebugInfoFileParser
    {
        bool ParseDebugInfoFile(string fileName);

        /// <summary>
        /// Unlike the other parsers, this one hands back no data here, only a success flag.
        /// </summary>
        bool GetDisassemblerInfo();

        bool GetSymbolInfo();

        bool GetSourceLineByPc(int pcValue, out int sourceLine, out int fileIndex, out bool needJump);

        bool GetPcBySourceLine(int fileIndex, int sourceLine, out int[] pcValue);

        bool GetFileNameByIndex(int fileIndex, out string fileName);

        bool GetFileIndexByFileName(string fileName, out int fileIndex);


        bool AlreadyParsed { get; }
    }

    public interface IListingFileParser
    {
        bool ParseListingFile(string fileName);

        bool GetDisassemblerInfo(out List<DisassemblerInfo> disassemblerInfos);

        bool GetSymbolInfo(out List<SymbolInfo> symbolInfos);

        bool GetSourceLineByPc(int pcValue, out int sourceLine, out int fileIndex, out bool needJump);

        /// <summary>
        /// This parser returns a single address, while the other parsers return an array of
        /// addresses.
        /// </summary>
        bool GetPcBySourceLine(int fileIndex, int sourceLine, out int pcValue);

        bool GetFileNameByIndex(int fileIndex, out string fileName);

        bool GetFileIndexByFileName(string fileName, out int fileIndex);

        bool AlreadyParsed { get; }
    }
}
