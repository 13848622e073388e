/*
 * Reads a binary debug-information file into int tables that map each program address to a file
 * index and a zero-based line, plus a table from line to address. ParseDebugInfoFile reads the
 * whole file as 32-bit words with every bit inverted. It takes the program ROM size and the total
 * line count from the first two words, then copies the tables from fixed word offsets.
 * GetSourceLineByPc and GetPcBySourceLine answer from those arrays, and only after a successful
 * parse. Symbol, disassembly and file-name lookups are not supported here and throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Debugger.DebugInfomation
{
    public class QuanenoDebugInfoFileParser : DebugInfoFileParserBase
    {
        public override bool ParseDebugInfoFile(string fileName)
        {
            // Cleared first, so any failure below leaves AlreadyParsed false.
            _alreadyParsed = false;

            if (!File.Exists(fileName))
            {
                return false;
            }

            // Try processing the debuginfo file
            try
            {
                // Attempt to open the debugger file and determine how many
                // blocks are contained within it.
                using (var fs = new FileStream(fileName, FileMode.Open,
                    FileAccess.Read))
                {
                    var br = new BinaryReader(fs);

                    var fileSize = fs.Length;
                    // This is the number of whole 32-bit words in the file: a 102-byte file gives
                    // 25 words, and the two trailing bytes are ignored.
                    var headerSize = fileSize / 4;
                    var valueArray = new int[headerSize];
                    for (int i = 0; i < headerSize; i++)
                    {
                        // revert bit value
                        valueArray[i] = br.ReadInt32() ^ (~0);
                    }
                    br.Close();

                    // Word layout: [0] is the ROM size and [1] the total line count. From word 5
                    // come the address-to-file table, then the address-to-line table, each one ROM
                    // size long, then the line-to-address table with one entry per line. With a
                    // ROM size of 4, the tables start at words 5, 9 and 13.
                    _programRomSize = valueArray[0];
                    int totalLine = valueArray[1];
                    int pcToFileIndexStart = PcToFileIndexStartAddress;
                    int pcToLineIndexStart = pcToFileIndexStart + _programRomSize;
                    int lineToPcStart = pcToLineIndexStart + _programRomSize;

                    // A zero line count counts as a failed parse. A table that runs past the end
                    // of the file throws an index exception, which the catch below also turns into
                    // false.
                    if (0 == totalLine)   // empty d file
                    {
                        return false;
                    }

                    // Build _lineToPcMapping
                    _lineToPcMapping = new int[totalLine];
                    for (int i = 0; i < totalLine; i++)
                    {
                        _lineToPcMapping[i] = valueArray[lineToPcStart + i];
                    }

                    // Build _pcToFileIndexMapping
                    _pcToFileIndexMapping = new int[_programRomSize];
                    for (int i = 0; i < _programRomSize; i++)
                    {
                        _pcToFileIndexMapping[i] = valueArray[pcToFileIndexStart + i];
                    }

                    // Build _pcToLineIndexMapping
                    _pcToLineIndexMapping = new int[_programRomSize];
                    for (int i = 0; i < _programRomSize; i++)
                    {
                        _pcToLineIndexMapping[i] = valueArray[pcToLineIndexStart + i];
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            _alreadyParsed = true;

            return true;
        }

        public override bool GetDisassemblerInfo()
        {
            throw new NotSupportedException();
        }

        public override bool GetSymbolInfo()
        {
            throw new NotSupportedException();
        }

        public override bool GetSourceLineByPc(int pcValue, out int sourceLine, out int fileIndex, out bool needJump)
        {
            // Any call before a successful parse, or with an address at or beyond the ROM size,
            // falls through to the failure result with -1 outputs.
            if (_alreadyParsed && (pcValue < _programRomSize))
            {
                // What did the mapping think about this value?
                fileIndex = _pcToFileIndexMapping[pcValue];
                // Stored lines are zero-based, and adding 1 makes them one-based. A stored -1
                // therefore becomes 0, which counts as no line.
                sourceLine = _pcToLineIndexMapping[pcValue] + 1;

                // An unmapped address is redirected to another mapped address, and needJump tells
                // the caller that the reported line is not the one at pcValue. If neither search
                // finds one, the method still returns true with the unmapped values and needJump
                // false.
                if ((fileIndex < 0) || (sourceLine <= 0))
                {
                    // Try to find the first line in the nearest following addresses.
                    for (int i = pcValue + 1; i < _pcToLineIndexMapping.Length; i++)
                    {
                        fileIndex = _pcToFileIndexMapping[i];
                        sourceLine = _pcToLineIndexMapping[i] + 1;

                        if (fileIndex >= 0 && sourceLine > 0)
                        {
                            needJump = true;
                            return true;
                        }
                    }

                    // Try to find the first line in front of this address.
                    for (int i = 1; i < _pcToLineIndexMapping.Length; i++)
                    {
                        sourceLine = _pcToLineIndexMapping[i] + 1;
                        fileIndex = _pcToFileIndexMapping[i];

                        if (fileIndex >= 0 && sourceLine > 0)
                        {
                            needJump = true;
                            return true;
                        }
                    }
                }

                needJump = false;
                return true;
            }

            sourceLine = -1;
            fileIndex = -1;
            needJump = false;
            return false;
        }

        public override bool GetPcBySourceLine(int fileIndex, int sourceLine, out int[] pcValue)
        {
            pcValue = null;

            var pcValueArray = new List<int>();
            if (_alreadyParsed)
            {
                for (int i = 0; i < _pcToLineIndexMapping.Length; i++)
                {
                    if ((_pcToLineIndexMapping[i] + 1 == sourceLine) && (_pcToFileIndexMapping[i] == fileIndex))
                    {
                        pcValueArray.Add(i);
                    }
                }

                if (0 == pcValueArray.Count)
                {
                    return false;
                }
                
                pcValue = pcValueArray.ToArray();
                return true;
            }

            return false;
        }

        public override bool GetFileNameByIndex(int fileIndex, out string fileName)
        {
            throw new NotSupportedException();
        }

        public override bool GetFileIndexByFileName(string fileName, out int fileIndex)
        {
            throw new NotSupportedException();
        }

        public override bool AlreadyParsed
        {
            get { return _alreadyParsed; }
        }

        /// <summary>
        /// Word offset of the first table in the decoded file.
        /// </summary>
        private const int PcToFileIndexStartAddress = 5;
        private bool _alreadyParsed;
        private int _programRomSize;
        private int[] _pcToFileIndexMapping;
        private int[] _pcToLineIndexMapping;
        private int[] _lineToPcMapping;
    }
}
