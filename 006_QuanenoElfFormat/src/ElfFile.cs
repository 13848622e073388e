/*
 * Reads an ELF file into an ordered section list and writes it back out. Loading parses the ELF
 * header and every section header, then loads the section-name string table first so that each
 * other section can be named and built by SectionFactory, and finally wires up the symbol and
 * string tables. DWARF sections are looked up and decoded lazily, once, the first time any debug
 * property is read. Saving writes the ELF header twice: first to reserve its space, then again
 * after section offsets, sizes, symbol values and the section-header offset are known.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.ElfFormat.Core;
using Quaneno.ElfFormat.Sections;
using Quaneno.ElfFormat.DwarfFormat;

namespace Quaneno.ElfFormat
{
    public class ElfFile
    {
        #region Constructors

        /// <summary>
        /// Starts an empty file for building: a fresh header and an empty section list, with no
        /// sections loaded.
        /// </summary>
        public ElfFile() {
            this.ElfHeader = new ElfHeader();
            this.Sections = new SectionList();
        }

        public ElfFile(String path)
        {
            this.ElfHeader = new ElfHeader();
            // Errors from opening the file itself (missing file, no access) happen outside the try
            // and are not wrapped. The stream is opened read-only and closed when loading ends.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                // Any failure while parsing is rethrown as an IOException that names the path and
                // keeps the original error as the inner exception.
                try
                {
                    this.Load(fs);
                }
                catch (Exception ex)
                {
                    throw new IOException("cannot open file " + path, ex);
                }
            }
        }

        /// <summary>
        /// Unlike the path constructor, parse errors propagate unwrapped, and the caller keeps
        /// ownership of the stream.
        /// </summary>
        public ElfFile(Stream stream)
        {
            this.ElfHeader = new ElfHeader();
            this.Load(stream);
        }

        #endregion Constructors

        #region Properties

        public ElfHeader ElfHeader
        {
            get;
            private set;
        }

        public SymbolTable Symtab
        {
            get
            {
                return this.Sections.Symtab;
            }
        }

        public StringTable Strtab
        {
            get { return this.Sections.Strtab; }
        }

        public ScaleTable ScaleTableD
        {
            get { return (ScaleTable) GetOneSection(SectionName.ScaleTableD); }
        }

        public ScaleTable ScaleTableND
        {
            get { return (ScaleTable) GetOneSection(SectionName.ScaleTableND); }
        }

        /// <summary>
        /// This property and the other DWARF ones below each trigger the one-time DecodeDwarf, so
        /// the first read of any of them can take parsing time. Each returns null when its section
        /// is absent.
        /// </summary>
        public DebugAranges DebugAranges
        {
            get
            {
                this.DecodeDwarf();
                return this._debugAranges;
            }
        }

        internal DebugAbbrev DebugAbbrev
        {
            get
            {
                this.DecodeDwarf();
                return this._debugAbbrev;
            }
        }

        public DebugRanges DebugRanges
        {
            get
            {
                this.DecodeDwarf();
                return this._debugRanges;
            }
        }

        public DebugInfo DebugInfo
        {
            get
            {
                this.DecodeDwarf();
                return this._debugInfo;
            }
        }

        /// <summary>
        /// Returns an empty array rather than null when there is no line section.
        /// </summary>
        [Obsolete("為響應碳排減量，友善對待北極熊。自2018.12.24開始請停止使用本API，並改用LineNumber2。")]
        public LineNumTable[] LineNumbers
        {
            get
            {
                this.DecodeDwarf();
                if (this._debugLine == null) {
                    return new LineNumTable[0];
                }
                return this._debugLine.GetLineNumberTableList();
            }
        }

        /// <summary>
        /// Returns null, not an empty table, when there is no line section.
        /// </summary>
        public LineNumTable2 LineNumber2
        {
            get
            {
                this.DecodeDwarf();
                if (this._debugLine == null) {
                    return null;
                }
                return this._debugLine.GetLineNumberTable(null);
            }
        }

        public int SectionCount { get { return this.Sections.Count; } }

        #endregion Properties

        #region Fields

        /// <summary>
        /// Order matches the section header table: index i here is section header i, which
        /// InitReadSection relies on for the symbol table's Link.
        /// </summary>
        internal SectionList Sections;
        private DebugAbbrev _debugAbbrev;
        private DebugAranges _debugAranges;
        private DebugInfo _debugInfo;
        private DebugLine _debugLine;
        private DebugRanges _debugRanges;
        /// <summary>
        /// Set at the start of DecodeDwarf, before any section is read. A decode that throws is
        /// therefore not retried, and later reads return whatever was assigned before the failure.
        /// </summary>
        private bool _decodedDwarf;

        #endregion Fields

        #region Methods

        public void Add(ISection sec)
        {
            this.Sections.Add(sec);
        }

        public Section[] GetSection(SectionName secName) {
            return this.Sections.GetSection(secName);
        }

        public Section[] GetSection(string secName)
        {
            return this.Sections.GetSection(secName);
        }

        public Section GetSectionAt(int index) {
            return this.Sections[index];
        }

        public Section[] GetSectionByType(ElfSectionType shtype)
        {
            return this.Sections.GetSectionByType(shtype);
        }

        /// <summary>
        /// FileMode.Create truncates an existing file before writing.
        /// </summary>
        public void Save(String path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                this.Save(fs);
            }
        }

        /// <summary>
        /// Writes from the stream's current position, but Serialize later seeks to absolute
        /// offsets. It leaves the stream positioned at its end.
        /// </summary>
        public void Save(Stream stream)
        {
            BinaryWriter bwriter = new BinaryWriter(stream);
            this.Serialize(bwriter);
        }

        /// <summary>
        /// Each cast throws InvalidCastException if the section found under that name is not the
        /// matching type.
        /// </summary>
        private void DecodeDwarf()
        {
            if (this._decodedDwarf) {
                return;
            }
            this._decodedDwarf = true;

            Section abbrevSec = this.GetOneSection(SectionName.DebugAbbrev);
            if (abbrevSec != null) {
                this._debugAbbrev = (DebugAbbrev)abbrevSec;
            }

            // Debug info can only be decoded against the abbreviation section, so it is decoded
            // here before anything reads it.
            Section infoSec = this.GetOneSection(SectionName.DebugInfo);
            if (infoSec != null) {
                this._debugInfo = (DebugInfo)infoSec;
                if (this._debugAbbrev != null) {
                    this._debugInfo.Decode(this._debugAbbrev);
                }
                else {
                    // Without a .debug_abbrev section the info section is dropped entirely, so
                    // DebugInfo returns null rather than an undecoded section.
                    this._debugInfo = null;
                }
            }

            Section lineSec = this.GetOneSection(SectionName.DebugLine);
            if (lineSec != null) {
                this._debugLine = (DebugLine)lineSec;
            }

            Section arangesSec = this.GetOneSection(SectionName.DebugAranges);
            if (arangesSec != null) {
                this._debugAranges = (DebugAranges)arangesSec;
            }

            Section rangesSec = this.GetOneSection(SectionName.DebugRanges);
            if (rangesSec != null) {
                this._debugRanges = (DebugRanges)rangesSec;
            }
        }

        /// <summary>
        /// Returns the first section with that name, or null when there is none.
        /// </summary>
        private Section GetOneSection(SectionName name)
        {
            var secs = this.GetSection(name);
            if (secs.Length > 0) {
                return secs[0];
            }
            return null;
        }

        /// <summary>
        /// The steps must run in this order: the ELF header supplies Shoff, Shnum and Shstrndx, and
        /// the section-name table must be loaded before ReadSection can name any other section.
        /// </summary>
        private void Load(Stream stream)
        {
            BinaryReader br = new BinaryReader(stream);
            this.ElfHeader.Load(br);
            List<SectionHeader> shs = this.ReadSectionHeader(br);
            // Shstrndx is used directly as a list index. A value of Shnum or more throws
            // ArgumentOutOfRangeException.
            SectionHeader shshstr = shs[this.ElfHeader.Shstrndx];

            this.Sections = new SectionList(new StringTable(shshstr));
            this.Sections.Shstrtab.Load(br);
            // The name table names itself: its header's NameIdx is looked up in its own strings.
            this.Sections.Shstrtab.Name = this.Sections.Shstrtab[this.Sections.Shstrtab.Header.NameIdx];

            int i = 0;
            // Every header except the name table's is read. i counts all headers, so SectIndex
            // stays equal to the header position even though one entry is skipped.
            foreach (var header in shs) {
                if (header != shshstr) {
                    Section sec = this.ReadSection(header, br);
                    sec.SectIndex = i;
                    this.Sections.AddToList(sec);
                }
                i ++;
            }
            // Putting the name table back at Shstrndx restores header order. For example, with 5
            // headers and Shstrndx 3, sections 0, 1, 2 and 4 are added first, and the table then
            // goes in at index 3.
            this.Sections.Insert(this.ElfHeader.Shstrndx, this.Sections.Shstrtab);
            this.InitReadSection();
        }

        /// <summary>
        /// Only the first .strtab and the first .symtab are used. A file without a symbol table
        /// leaves Symtab null.
        /// </summary>
        private void InitReadSection()
        {
            Section[] strtabl = this.Sections.GetSection(SectionName.Strtab);
            if (strtabl.Length > 0)
            {
                this.Sections.Strtab = (StringTable)strtabl[0];
            }

            Section[] symtabl = this.Sections.GetSection(SectionName.Symtab);
            if (symtabl.Length == 0)
            {
                return;
            }

            this.Sections.Symtab = (SymbolTable)symtabl[0];
            // The symbol table's Link holds the index of its string table. That section must be a
            // StringTable, or the cast throws.
            int linkidx = this.Sections.Symtab.Header.Link;
            this.Sections.Symtab.SetStringSection((StringTable)this.Sections[linkidx]);
        }

        private Section ReadSection(SectionHeader header, BinaryReader reader)
        {
            // The name is set on the header before SectionFactory.GetSection sees it.
            header.Name = this.Sections.Shstrtab.StringAt(header.NameIdx);
            var sec = SectionFactory.GetSection(header);
            sec.Load(reader);
            return sec;
        }

        private List<SectionHeader> ReadSectionHeader(BinaryReader reader)
        {
            List<SectionHeader> shs = new List<SectionHeader>();
            // Headers are read back to back from Shoff. Shentsize is not consulted; each
            // SectionHeader.Load consumes its own length.
            reader.BaseStream.Seek(this.ElfHeader.Shoff, SeekOrigin.Begin);
            for (int i = 0; i < this.ElfHeader.Shnum; i ++)
            {
                SectionHeader sh = new SectionHeader();
                sh.Load(reader);
                shs.Add(sh);
            }
            return shs;
        }

        /// <summary>
        /// The section list's order defines the written indices, so Shstrndx and Shnum are taken
        /// from it before the header is first written.
        /// </summary>
        private void Serialize(BinaryWriter bwriter) {
            this.ElfHeader.Shstrndx = (ushort)this.Sections.Shstrtab.SectIndex;
            this.ElfHeader.Shnum = (ushort)this.Sections.Count;
            // This first write only reserves space and stores Ehsize as the position after it. The
            // final header is written again at the end.
            this.ElfHeader.Serialize(bwriter);
            this.ElfHeader.Ehsize = (ushort) bwriter.BaseStream.Position;

            foreach (var sect in this.Sections) {
                sect.Serialize(bwriter);
                // Size is recomputed as the bytes actually written from the offset that
                // Section.Serialize recorded. For example, offset 52 with the writer then at 180
                // gives 128.
                int newSize = (int)bwriter.BaseStream.Position - sect.Header.Offset;
                sect.Header.Size = newSize;
                // Index 0 is never used as an end marker. Otherwise the symbol at SymEndIdx
                // receives the section's new size as its value.
                if (sect.SymEndIdx > 0) {
                    this.Symtab[sect.SymEndIdx].Value = newSize;
                }
            }

            // Section headers follow all section data, so their offset is only known at this
            // point.
            this.ElfHeader.Shoff = (int) bwriter.BaseStream.Position;
            foreach (var sect in this.Sections) {
                sect.SerializeHeader(bwriter);
            }

            // Symbol values changed during the loop above, after the symbol table's own bytes had
            // already been written. It is rewritten in place at its recorded offset.
            if (this.Symtab != null) {
                bwriter.BaseStream.Seek(this.Symtab.Header.Offset, SeekOrigin.Begin);
                this.Symtab.Serialize(bwriter);
            }

            // 40 is the size of a 32-bit ELF section header.
            this.ElfHeader.Shentsize = 40;
            // The header is rewritten with the final Shoff, Shnum, Shstrndx and Ehsize, and the
            // writer then returns to the end of the stream.
            bwriter.BaseStream.Seek(0, SeekOrigin.Begin);
            this.ElfHeader.Serialize(bwriter);

            bwriter.BaseStream.Seek(0, SeekOrigin.End);
        }

        #endregion Methods
    }
}
