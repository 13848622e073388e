/*
 * Keeps 12-byte relocation-with-addend entries for one target section, named ".rela" plus the
 * target's name, with the target's index in Info. GetBytes concatenates the entries' bytes in
 * order, and LoadBytes reads whole entries back.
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
    public class RelASection : Section, IEnumerable<RelAEntry>
    {
        public RelASection()
        {
            Header.Type = ElfSectionType.SHT_RELA;
            Header.EntSize = 12;
            Header.Addralign = 4;
        }

        internal RelASection(SectionHeader head) : base(head)
        {
        }

        public IList<RelAEntry> RelEnties => _relEnties.AsReadOnly();

        public IEnumerator<RelAEntry> GetEnumerator()
        {
            return _relEnties.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        public void SetRelocSect(ISection sect)
        {
            Name = ".rela" + sect.Name;
            Header.Info = sect.SectIndex;
        }

        public void Add(RelAEntry re)
        {
            _relEnties.Add(re);
        }

        public override byte[] GetBytes()
        {
            List<byte> retList = new List<byte>();

            foreach (RelAEntry re in _relEnties)
            {
                IEnumerable<byte> buffer = re.GetBytes();
                retList.AddRange(buffer);
            }

            return retList.ToArray();
        }

        public override void LoadBytes(byte[] data)
        {
            BinaryReader br = new BinaryReader(new MemoryStream(data));
            // Counts whole 12-byte entries: 30 bytes give 2 entries, and the remaining 6 bytes are
            // skipped.
            int max = data.Length / Header.EntSize;
            for (int i = 0; i < max; i++)
            {
                RelAEntry entry = new RelAEntry();
                entry.ReadBinary(br);
                _relEnties.Add(entry);
            }

            // As a result, a loaded section holds at least one entry; empty input yields a single
            // default entry.
            if (_relEnties.Count == 0) // Create Dummy Entry.
                Add(new RelAEntry());
        }
        readonly List<RelAEntry> _relEnties = new List<RelAEntry>();
    }

}
