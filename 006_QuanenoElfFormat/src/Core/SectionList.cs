/*
 * Keeps the ordered list of sections that make up an ELF file, together with the section name
 * string table, symbol table and string table they depend on. Add appends a section, makes it
 * point back to this list, records its position and name index, and adds section symbols to Symtab
 * for most section types. The parameterless constructor lays out a new file. The other constructor
 * only sets Shstrtab, so Symtab and Strtab stay null until set.
 */
using Quaneno.ElfFormat.Sections;
using Quaneno.Util;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.ElfFormat.Core
{
    class SectionList : IEnumerable<Section>
    {
        internal StringTable Shstrtab;
        readonly List<Section> _secs = new List<Section>();
        internal StringTable Strtab;

        internal SectionList()
        {
            InitNewFile();
        }

        internal SectionList(StringTable shstrtab)
        {
            Shstrtab = shstrtab;
        }
        public Section this[int idx]
        {
            get { return _secs[idx]; }
        }
        public int Count { get { return _secs.Count; } }

        public SymbolTable Symtab { get; internal set; }

        public IEnumerator<Section> GetEnumerator()
        {
            return _secs.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Shstrtab and Symtab must exist before the first Add, because Add writes each name into
        /// Shstrtab and may add symbols to Symtab. In a new list these four sections land at
        /// indexes 0 to 3.
        /// </summary>
        internal void InitNewFile()
        {
            var unknow = new UnknowSection();
            Shstrtab = new StringTable()
            {
                Name = SectionName.Shstrtab.GetDescription(),
            };
            Strtab = new StringTable();
            Symtab = new SymbolTable(Strtab);

            Add(unknow);
            Add(Shstrtab);
            Add(Symtab);
            Add(Strtab);

            // Runs after Add(Strtab) so that SectIndex is already set; with this layout the link
            // is 3.
            Symtab.Header.Link = Strtab.SectIndex;
        }

        public int Add(ISection section)
        {
            // A section that is not a Section throws InvalidCastException here.
            var sect = (Section)section;
            _secs.Add(sect);
            sect.Parent = this;
            var idx = _secs.Count - 1;
            sect.Header.NameIdx = Shstrtab.AddString(sect.Name);
            sect.SectIndex = idx;

            // Relocation, string table and symbol table sections get SymIdx 0 and no section
            // symbol.
            switch (section.Header.Type)
            {
                    case ElfSectionType.SHT_REL:
                    case ElfSectionType.SHT_NYREL:
                    case ElfSectionType.SHT_RELA:
                    case ElfSectionType.SHT_STRTAB:
                    case ElfSectionType.SHT_SYMTAB:
                    sect.SymIdx = 0;                    
                    return idx;
            }
            //加入symbol
            var sym = new SymbolEntry()
            {
                Shndx = sect.SectIndex,
                Type = ElfSymbolType.STT_SECTION
            };
            // Every other section gets an unnamed STT_SECTION symbol. A section whose type is
            // nonzero also gets a second one, whose index is kept as SymEndIdx.
            sect.SymIdx = Symtab.Add("", sym);
            if (section.Header.Type != 0)
            {
                sym = new SymbolEntry
                {
                    Shndx = sect.SectIndex,
                    Type = ElfSymbolType.STT_SECTION,
                };
                sect.SymEndIdx = Symtab.Add("", sym);
            }
            return idx;
        }

        public Section[] GetSection(string sectName)
        {
            // Uses an exact ordinal name match. It returns an empty array when nothing matches,
            // and every match when several sections share a name.
            return _secs.Where(section => sectName == section.Name).ToArray();
        }

        internal Section[] GetSection(System.Enum type)
        {
            return GetSection(type.GetDescription());
        }

        internal IList<Section> AsReadOnly()
        {
            return _secs.AsReadOnly();
        }

        public int IndexOf(Section sec)
        {
            return _secs.IndexOf(sec);
        }

        /// <summary>
        /// Insert and AddToList skip Add's bookkeeping, so no Parent, SectIndex, name index or
        /// symbols are set.
        /// </summary>
        internal void Insert(int idx, Section sec)
        {
            _secs.Insert(idx, sec);
        }

        internal void AddToList(Section sec)
        {
            _secs.Add(sec);
        }

        internal Section[] GetSectionByType(ElfSectionType shtype)
        {
            return (from sec in _secs
                    where sec.Header.Type == shtype
                    select sec).ToArray();
        }
    }
}
