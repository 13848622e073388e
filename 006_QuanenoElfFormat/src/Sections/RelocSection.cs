/*
 * Keeps 8-byte relocation entries for one target section, named ".rel" plus the target's name,
 * with the target's index in Info. DebugInfo, DebugLine and DebugRanges add entries through the
 * internal Add, using byte offsets inside their own data. GetBytes concatenates the entries, and
 * LoadBytes reads them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.ElfFormat.Core;
using Quaneno.Util;

namespace Quaneno.ElfFormat.Sections
{
    public class RelocSection : Section, IEnumerable<RelEntry>
    {
        public RelocSection()
        {
            Header.Type = ElfSectionType.SHT_REL;
            Header.EntSize = 8;
            Header.Addralign = 4;
        }

        internal RelocSection(SectionHeader head) : base(head)
        {
        }

        public int Count => _relEnties.Count;

        public RelEntry this[int idx] => _relEnties[idx];

        public IEnumerator<RelEntry> GetEnumerator()
        {
            return _relEnties.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The offset is a byte position inside the target section's data, for example 6 for the
        /// first unit written by DebugInfo.
        /// </summary>
        internal void Add(int offset, int symbolIdx, I386RelocationType t)
        {
            RelEntry entry = new RelEntry();
            entry.Offset = offset;
            entry.InfoSymbol = symbolIdx;
            entry.InfoType = t;
            _relEnties.Add(entry);
        }

        /// <summary>
        /// The target's section index is read at call time, so the target should already have its
        /// index when this runs.
        /// </summary>
        public void SetRelocSect(Section sect)
        {
            Name = string.Format(".rel{0}", sect.Name);
            Header.Info = sect.SectIndex;
        }

        public override byte[] GetBytes()
        {
            List<byte> retList = new List<byte>();

            foreach (RelEntry re in _relEnties)
            {
                var buffer = re.GetBytes();
                retList.AddRange(buffer);
            }

            return retList.ToArray();
        }

        public override void LoadBytes(byte[] data)
        {
            BinaryReader br = new BinaryReader(new MemoryStream(data));
            // Counts whole 8-byte entries, so 12 bytes give one entry.
            int max = data.Length / Header.EntSize;
            for (int i = 0; i < max; i++)
            {
                RelEntry entry = new RelEntry();
                entry.Load(br);
                _relEnties.Add(entry);
            }
            // An empty load leaves one R_386_NONE entry with offset 0 and symbol 0.
            if (_relEnties.Count == 0) // Create Dummy Entry.
                Add(0, 0, I386RelocationType.R_386_NONE);
        }
        readonly List<RelEntry> _relEnties = new List<RelEntry>();
    }
}
