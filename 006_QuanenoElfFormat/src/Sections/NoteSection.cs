/*
 * Holds note entries, each made of a header with name size, description size and type, followed by
 * the name and description bytes. New note sections are created encrypted, so their bytes pass
 * through the encryption base class on write and on load. GetBytes writes entries back to back
 * without padding. LoadData parses them and creates each item by type through NoteItemFactory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.ElfFormat.Core;
using Quaneno.ElfFormat.Sections.Note;
using Quaneno.Util;

namespace Quaneno.ElfFormat.Sections
{
    public class NoteSection : EncryptSection
    {
        public NoteSection() : base(true)
        {
            Header.Type = ElfSectionType.SHT_NOTE;
            Name = SectionName.Note.GetDescription();
        }

        internal NoteSection(SectionHeader header) : base(header)
        {
        }

        public IList<INoteItem> Items => _noteList.AsReadOnly();

        public void Add(INoteItem item)
        {
            _noteList.Add(item);
        }


        public override byte[] GetBytes()
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter br = new BinaryWriter(ms))
            {
                foreach (INoteItem item in _noteList)
                {
                    // The size fields come from the item, not from the lengths of its arrays, so
                    // callers must keep them in step.
                    br.Write(item.NameSize);
                    br.Write(item.DescriptionSize);
                    br.Write(item.Type);
                    br.Write(item.NameData);
                    br.Write(item.DescriptionData);
                }
                br.Flush();
                return ms.ToArray();
            }
        }
        readonly List<INoteItem> _noteList = new List<INoteItem>();

        internal override void LoadData(byte[] data)
        {
            MemoryStream ms = new MemoryStream(data);
            BinaryReader br = new BinaryReader(ms);
            // The loop needs more than the 12 header bytes left, so a final entry with an empty
            // name and description is not read.
            while (ms.Length - ms.Position > 12)
            {
                int nameSize = br.ReadInt32();
                int descSize = br.ReadInt32();
                int type = br.ReadInt32();
                // Sizes are checked before any allocation, and the long cast keeps the sum from
                // overflowing. With 10 bytes left, sizes 4 and 8 throw InvalidDataException.
                if (nameSize < 0 || descSize < 0 ||
                    (long)nameSize + descSize > ms.Length - ms.Position)
                    throw new InvalidDataException("Note entry size exceeds the section data.");
                INoteItem item = NoteItemFactory.GetNoteItem(type);
                item.Type = type;
                byte[] nd = new byte[nameSize];
                br.Read(nd, 0, nameSize);
                item.NameData = nd;
                byte[] desc = new byte[descSize];
                br.Read(desc, 0, descSize);
                item.DescriptionData = desc;
                _noteList.Add(item);
            }
        }
    }
}
