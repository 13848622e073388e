/*
 * Keeps a list of 8-byte relocation entries tied to one target section. SetRelocSect names this
 * section after the target and stores the target's index in the header's Info field. GetBytes
 * serializes the entries in order, and LoadBytes reads back as many whole entries as fit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Quaneno.ElfFormat.Core;
using Quaneno.Util;

namespace Quaneno.ElfFormat.Sections
{
    public class NyRelSection : Section, IEnumerable<NyRelEntry>
    {
        public NyRelSection()
        {
            Header.Type = ElfSectionType.SHT_NYREL;
            Header.EntSize = 8;
            Header.Addralign = 4;
        }

        internal NyRelSection(SectionHeader header) : base(header)
        {
        }

        /// <summary>
        /// A read-only view over the live list, so later Add calls show through it.
        /// </summary>
        public IList<NyRelEntry> RelEnties => _relList.AsReadOnly();

        public override byte[] GetBytes()
        {
            var stm = new MemoryStream();
            var bw = new BinaryWriter(stm);
            foreach (var re in _relList)
                re.Serialize(bw);
            bw.Flush();
            stm.Seek(0, SeekOrigin.Begin);
            var data = new byte[stm.Length];
            stm.Read(data, 0, data.Length);

            return data;
        }

        public override void LoadBytes(byte[] data)
        {
            BinaryReader br = new BinaryReader(new MemoryStream(data));
            // The entry count is the byte length divided by the header's entry size, rounded down.
            // 20 bytes with EntSize 8 give 2 entries, and the last 4 bytes are skipped.
            int max = data.Length / Header.EntSize;
            for (int i = 0; i < max; i++)
            {
                NyRelEntry entry = new NyRelEntry();
                entry.Load(br);
                _relList.Add(entry);
            }
            br.Close();
        }

        public void SetRelocSect(ISection sect)
        {
            Name = string.Format(".nyrel{0}", sect.Name);
            Header.Info = sect.SectIndex;
        }

        public void Add(NyRelEntry entry)
        {
            _relList.Add(entry);
        }

        public int Count => _relList.Count;

        public IEnumerator<NyRelEntry> GetEnumerator()
        {
            return _relList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private List<NyRelEntry> _relList = new List<NyRelEntry>();
    }
}
