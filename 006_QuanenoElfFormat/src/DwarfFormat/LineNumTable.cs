/*
 * Line number table made of rows of address, file index and line, plus a list of file names and a
 * map from each address to the index of its newest row. Add handles repeated addresses and
 * sometimes drops rows. AddUserData appends non-instruction rows that carry a size, with no
 * duplicate check.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.ElfFormat.DwarfFormat
{
    public class LineNumTable
    {
        /// <summary>
        /// Maps each address to a row index; for a repeated address only the latest row is kept.
        /// </summary>
        readonly Dictionary<int, int> _addrMap = new Dictionary<int, int>();
        readonly List<string> _filenames = new List<string>();
        readonly List<LineItem> _lineTable = new List<LineItem>();

        internal LineNumTable()
        {
            // Index 0 is a blank name, so file numbers starting at 1 index the list directly once
            // AddFile has appended the names.
            _filenames.Add("");
        }
        [Obsolete("為響應碳排減量，友善對待北極熊。自2019.02.20開始請停止使用本API，並改用LineNumber2。")]
        public int Count
        {
            get { return _lineTable.Count; }
        }
        [Obsolete("為響應碳排減量，友善對待北極熊。自2019.02.20開始請停止使用本API，並改用LineNumber2。")]
        public LineItem this[int idx]
        {
            get { return _lineTable[idx]; }
        }
        [Obsolete("為響應碳排減量，友善對待北極熊。自2019.02.20開始請停止使用本API，並改用LineNumber2。")]
        public IList<string> FileNames
        {
            get { return _filenames.AsReadOnly(); }
        }
        [Obsolete("為響應碳排減量，友善對待北極熊。自2019.02.20開始請停止使用本API，並改用LineNumber2。")]
        public IList<LineItem> LineTable
        {
            get { return _lineTable.AsReadOnly(); }
        }

        [Obsolete("為響應碳排減量，友善對待北極熊。自2019.02.20開始請停止使用本API，並改用LineNumber2。")]
        public int IndexOfAddr(int addr)
        {
            // Returns the newest row index for addr, or -1 when there is none.
            if (_addrMap.ContainsKey(addr))
            {
                return _addrMap[addr];
            }
            return -1;
        }

        internal void Add(int address, int file, int line)
        {
            var li = new LineItem {Addr = address, File = file, Line = line, IsInstruction = true};
            if (_addrMap.ContainsKey(address))
            {
                //address duplicated.
                LineItem predLi = null;
                if (_lineTable.Count > 0)
                {
                    predLi = _lineTable[_lineTable.Count - 1];
                }
                // Applies when the last row's address is exactly 2 above a repeated nonzero
                // address. Every row from the earlier one for that address onward is then removed,
                // along with its map entry. For rows at 0x10, 0x12 and 0x14, adding 0x12 again
                // leaves only 0x10 and then appends the new 0x12.
                if (predLi != null && predLi.Addr - 2 == address && address != 0)
                {
                    //上一個address和本次address只相差2、不等於0
                    //移除之前所有addr > address的項目
                    var removeFrom = _addrMap[address];
                    for (int i = removeFrom; i < _lineTable.Count; i++)
                    {
                        _addrMap.Remove(_lineTable[i].Addr);
                    }
                    _lineTable.RemoveRange(removeFrom, _lineTable.Count - removeFrom);
                }
            }
            // In every other repeated-address case the new row is simply appended and the map
            // points to it.
            _lineTable.Add(li);
            _addrMap[address] = _lineTable.Count - 1;
        }

        internal void AddUserData(int address, int file, int line, int size)
        {
            var li = new LineItem { Addr = address, File = file, Line = line, IsInstruction = false, Size = size };
            // No duplicate check is made: an earlier row for the same address stays in the list
            // but can no longer be reached through the map.
            _lineTable.Add(li);
            _addrMap[address] = _lineTable.Count - 1;
        }

        internal void AddFile(string name)
        {
            _filenames.Add(name);
        }

        public class LineItem
        {
            public int Addr { get; internal set; }

            public int File { get; internal set; }

            public int Line { get; internal set; }

            public bool IsInstruction { get; internal set; }

            public int Size { get; internal set; }


            public override string ToString()
            {
                return $"{Addr:X6}-{Line:D}";
            }
        }
    }
}
