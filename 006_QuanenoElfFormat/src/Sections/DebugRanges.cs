/*
 * Writes and reads a range-list section made of 4-byte start and end address pairs. On the writing
 * side, each added section contributes one pair of zero placeholders with relocations against its
 * start and end symbols, and a single zero pair ends the list. On the reading side, LoadBytes
 * splits the bytes into lists ended by a zero pair and indexes each list by its starting offset.
 * RefreshData writes edited addresses back into the loaded bytes at those offsets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Util;

namespace Quaneno.ElfFormat.Sections
{
    public class DebugRanges : Section
    {
        public DebugRanges()
        {
            Name = SectionName.DebugRanges.GetDescription();
            Header.Type = ElfSectionType.SHT_PROGBITS;
        }

        internal DebugRanges(Core.SectionHeader head) : base(head)
        {
        }

        public RangeList this[int idx] => _rangeLists[idx];

        public int Count => _rangeLists.Count;

        public void SetRelSect(RelocSection sec)
        {
            _relSection = sec;
            _relSection.SetRelocSect(this);
        }

        public void AddSection(ISection sec)
        {
            _rangeSec.Add(sec);
        }

        /// <summary>
        /// Relocations are recorded only when a relocation section has been set.
        /// </summary>
        void AddRel(long position, int symidx)
        {
            if (_relSection != null)
                _relSection.Add((int)position, symidx, I386RelocationType.R_386_32);
        }

        /// <summary>
        /// The offset must be the start of a list found by LoadBytes; any other value throws
        /// KeyNotFoundException.
        /// </summary>
        public RangeList GetListByOffset(int offset)
        {
            return _offsetMap[offset];
        }

        /// <summary>
        /// With two sections this gives relocations at 0, 4, 8 and 12 and 24 bytes in all, the last
        /// 8 being the terminator. The bytes are built once and cached.
        /// </summary>
        public override byte[] GetBytes()
        {
            if (_data != null)
                return _data;

            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                foreach (Section sec in _rangeSec)
                {
                    AddRel(ms.Position, sec.SymIdx);
                    bw.Write((int)0);
                    AddRel(ms.Position, sec.SymEndIdx);
                    bw.Write((int)0);
                }

                bw.Write((int)0);
                bw.Write((int)0);
                _data = ms.ToArray();
            }

            return _data;
        }

        /// <summary>
        /// A zero pair closes the current list and is not stored in it, and fewer than 8 trailing
        /// bytes are ignored. For example, the pairs (16,32), (0,0), (40,48), (0,0) give lists at
        /// offsets 0 and 16.
        /// </summary>
        public override void LoadBytes(byte[] data)
        {
            _data = data;
            MemoryStream ms = new MemoryStream(data);
            BinaryReader br = new BinaryReader(ms);
            while (ms.Length - ms.Position >= 8)
            {
                RangeList rl = new RangeList();
                rl.Offset = (int)ms.Position;
                while (ms.Length - ms.Position >= 8)
                {
                    RangeItem item = new RangeItem();
                    item.StartAddr = br.ReadInt32();
                    item.EndAddr = br.ReadInt32();
                    if (item.StartAddr == 0 && item.EndAddr == 0)
                        break;
                    rl.Add(item);
                }
                _rangeLists.Add(rl);
                _offsetMap.Add(rl.Offset, rl);
            }

        }
        readonly Dictionary<int, RangeList> _offsetMap = new Dictionary<int, RangeList>();

        readonly List<RangeList> _rangeLists = new List<RangeList>();

        byte[] _data;
        RelocSection _relSection;
        readonly List<ISection> _rangeSec = new List<ISection>();
        /// <summary>
        /// Overwrites each stored pair in place, starting at its list's offset and using 8 bytes
        /// per item, and leaves terminators untouched. Only lists found by LoadBytes are rewritten.
        /// </summary>
        public byte[] RefreshData()
        {
            foreach (var item in _offsetMap)
            {
                int p = item.Key;
                var list = item.Value;
                for (int t = list.Count, j = 0; t > j; j++)
                {
                    var rg = list[j];
                    BitConverter.GetBytes(rg.StartAddr).CopyTo(_data, p);
                    p += 4;
                    BitConverter.GetBytes(rg.EndAddr).CopyTo(_data, p);
                    p += 4;
                }
            }
            return _data;
        }
    }

    public class RangeList
    {
        public RangeItem this[int idx] => _ranges[idx];

        internal void Add(RangeItem item)
        {
            _ranges.Add(item);
        }
        readonly List<RangeItem> _ranges = new List<RangeItem>();


        public int Count => _ranges.Count;
        /// <summary>
        /// Byte position of the list's first pair within the section.
        /// </summary>
        public int Offset;

    }
    [System.Diagnostics.DebuggerDisplay("RangeItem {StartAddr}-{EndAddr}")]
    public class RangeItem
    {
        public int StartAddr { get; set; }

        public int EndAddr { get; set; }
    }
}
