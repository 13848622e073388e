/*
 * Loads an ELF file through Quaneno.ElfFormat and keeps its line-number tables, symbol table and
 * string table for later lookups. ParseElfFile must run first, and it sets AlreadyParsed only when
 * all of those parts are present. Line-table addresses are divided by 2 to give the
 * program-counter values used by callers, and incoming values are compared against the halved
 * addresses. An address-to-line lookup falls back to the nearest listed address when there is no
 * exact match. Symbol lookups return only untyped symbols whose names contain a colon.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.DwarfFormat;
using Quaneno.ElfFormat.Sections;

namespace Debugger.DebugInfomation
{
    public class QuanenoElfFileParser : IElfFileParser
    {
        public QuanenoElfFileParser()
        {
            AlreadyParsed = false;
        }

        /// <summary>
        /// Checks in order that the file exists, that it has at least one section, and that debug
        /// info, line numbers, the symbol table and the string table are present. The first missing
        /// part returns false.
        /// </summary>
        public bool ParseElfFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return false;
            }

            var elfFile = new ElfFile(fileName);
            if (elfFile.SectionCount == 0)
            {
                return false;
            }

            var debugInfo = elfFile.DebugInfo;
            if (debugInfo == null)
            {
                return false;
            }

            _lineNumberTableArray = elfFile.LineNumbers;
            if (_lineNumberTableArray == null)
            {
                return false;
            }

            _symbolTable = elfFile.Symtab;
            if (_symbolTable == null)
            {
                return false;
            }

            _stringTable = elfFile.Strtab;
            if (_stringTable == null)
            {
                return false;
            }

            AlreadyParsed = true;
            return true;
        }

        public bool GetDisassemblerInfo(out List<DisassemblerInfo> disassemblerInfos)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Keeps only STT_NOTYPE symbols whose names contain ':' and reports the part after the
        /// last colon. Each is typed Constant, with its value as upper-case hex padded to eight
        /// digits. For example, the name a:b:LIMIT with value 255 gives LIMIT, Constant, 000000FF.
        /// Returns true with an empty list when no symbol qualifies.
        /// </summary>
        public bool GetSymbolInfo(out List<SymbolInfo> symbolInfos)
        {
            symbolInfos = new List<SymbolInfo>();
            if (_symbolTable == null || _stringTable == null)
            {
                return false;
            }

            foreach (var entry in _symbolTable)
            {
                if (entry.Type == ElfSymbolType.STT_NOTYPE)
                {
                    string symbolName = _stringTable[entry.Name];
                    // LastIndexOf returns -1 when there is no colon, so after adding 1, a result
                    // of 0 marks a name without a colon.
                    int splitIndex = symbolName.LastIndexOf(":", StringComparison.OrdinalIgnoreCase) + 1;
                    if (splitIndex != 0)   // ":" found
                    {
                        symbolName = symbolName.Substring(splitIndex, symbolName.Length - splitIndex);

                        var symbolInfo = new SymbolInfo
                        {
                            SymbolName = symbolName,
                            SymbolType = "Constant",
                            SymbolValue = entry.Value.ToString("X").PadLeft(8, '0')
                        };
                        symbolInfos.Add(symbolInfo);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Exact matches are searched table by table, and the first table with a match ends the
        /// search. Without an exact match, the nearest address across all tables is used and
        /// needJump is set. For pcValue 100 and listed byte addresses 196 and 210 (PCs 98 and 105),
        /// PC 98 wins with distance 2.
        /// </summary>
        public bool GetSourceLineByPc(int pcValue, out int sourceLine, out int fileIndex, out bool needJump)
        {
            sourceLine = -1;
            fileIndex = -1;
            needJump = false;

            if (_lineNumberTableArray == null)
            {
                return false;
            }

            for (int i = 0; i < _lineNumberTableArray.Length; i++)
            {
                foreach (var t in _lineNumberTableArray[i].LineTable)
                {
                    if (pcValue == t.Addr / 2)
                    {
                        sourceLine = t.Line;
                        fileIndex = t.File;
                        break;
                    }
                }

                // The break above leaves only the inner loop, so this check ends the outer loop
                // once both values are found.
                if (-1 != sourceLine && -1 != fileIndex)
                {
                    break;
                }
            }

            if (-1 == sourceLine || -1 == fileIndex)
            {
                int itemIndex;
                int tableIndex;
                FindNearestPcValue(pcValue, out itemIndex, out tableIndex);

                if (-1 == itemIndex || -1 == tableIndex)
                {
                    return false;
                }

                LineNumTable.LineItem item = _lineNumberTableArray[tableIndex].LineTable[itemIndex];
                sourceLine = item.Line;
                fileIndex = item.File;

                needJump = true;
            }

            return true;
        }

        /// <summary>
        /// Collects every halved address, from all tables, whose file index and line both match.
        /// Returns false with a null array when none match.
        /// </summary>
        public bool GetPcBySourceLine(int fileIndex, int sourceLine, out int[] pcValue)
        {
            pcValue = null;

            if (_lineNumberTableArray == null)
            {
                return false;
            }

            var pcValueArray = new List<int>();
            foreach (var t in _lineNumberTableArray)
            {
                foreach (var lineItem in t.LineTable)
                {
                    if (fileIndex == lineItem.File && sourceLine == lineItem.Line)
                    {
                        pcValueArray.Add(lineItem.Addr / 2);
                    }
                }
            }

            if (pcValueArray.Count == 0)
            {
                return false;
            }
            pcValue = pcValueArray.ToArray();
            return true;
        }

        /// <summary>
        /// Only the first line table's file list is consulted, and an index past its end returns
        /// false with an empty name.
        /// </summary>
        public bool GetFileNameByIndex(int fileIndex, out string fileName)
        {
            fileName = String.Empty;
            if (_lineNumberTableArray == null)
            {
                return false;
            }

            if (fileIndex >= _lineNumberTableArray[0].FileNames.Count)
            {
                return false;
            }

            fileName = _lineNumberTableArray[0].FileNames[fileIndex];
            return true;
        }

        /// <summary>
        /// Matches by substring: the first non-empty entry contained in the given name wins, so a
        /// full path such as src/main.c matches an entry main.c. The entry's position within its
        /// own table's list is returned. Empty entries are skipped because every string contains
        /// the empty string.
        /// </summary>
        public bool GetFileIndexByFileName(string fileName, out int fileIndex)
        {
            fileIndex = -1;
            if (_lineNumberTableArray == null)
            {
                return false;
            }

            foreach (var lineNumTable in _lineNumberTableArray)
            {
                for (int j = 0; j < lineNumTable.FileNames.Count; j++)
                {
                    if (string.IsNullOrEmpty(lineNumTable.FileNames[j]))
                    {
                        continue;
                    }

                    if (fileName.Contains(lineNumTable.FileNames[j]))
                    {
                        fileIndex = j;
                        break;
                    }
                }

                if (-1 != fileIndex)
                {
                    break;
                }
            }

            if (-1 == fileIndex)
            {
                return false;
            }

            return true;
        }

        public bool AlreadyParsed { get; set; }

        /// <summary>
        /// Does a linear scan over every item of every table for the smallest absolute distance in
        /// PC units. Ties keep the earlier item. Items 65536 or more away are never chosen, and if
        /// nothing is closer, both indices stay -1.
        /// </summary>
        private void FindNearestPcValue(int pcValue, out int itemIndex, out int tableIndex)
        {
            itemIndex = -1;
            tableIndex = -1;

            const int maxInterval = 65536;
            int curInterval = maxInterval;
            for (int j = 0; j < _lineNumberTableArray.Length; j++)
            {
                LineNumTable lineTable = _lineNumberTableArray[j];
                for (int k = 0; k < lineTable.LineTable.Count; k++)
                {
                    LineNumTable.LineItem item = lineTable.LineTable[k];
                    int interval = Math.Abs(pcValue - item.Addr / 2);
                    if (interval < curInterval)
                    {
                        curInterval = interval;
                        tableIndex = j;
                        itemIndex = k;
                    }
                }
            }
        }

        private LineNumTable[] _lineNumberTableArray;
        private SymbolTable _symbolTable;
        private StringTable _stringTable;
    }
}
