/*
 * Builds and parses a DWARF debug-info section as a list of compilation units. To write, callers
 * open a unit with AddCompilationUnit and then Add DIE writers to it. Each DIE tree is linked to
 * shared abbreviation entries in the DebugAbbrev section. GetBytes serializes the units once,
 * recording a relocation per unit against the abbreviation section's symbol when a relocation
 * section is set. To read, LoadBytes stores raw bytes and Decode splits them into units, decoding
 * each against its own abbreviation table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.ElfFormat.DwarfFormat;
using Quaneno.ElfFormat.Visitors;
using Quaneno.Util;

namespace Quaneno.ElfFormat.Sections
{
    public class DebugInfo : Section
    {
        public List<CompilationUnit> CompilationUnits => _compilationUnits;

        public DebugInfo()
        {
            Name = SectionName.DebugInfo.GetDescription();
            Header.Type = ElfSectionType.SHT_PROGBITS;
        }

        internal DebugInfo(Core.SectionHeader head) : base(head)
        {
        }

        public void Accept(IDebugInfoVisitor visitor)
        {
            visitor.VisitSection(this);
        }

        /// <summary>
        /// Appends to the unit opened by the latest AddCompilationUnit call, so a unit must be
        /// opened first. DebugAbbrev must also be set, because SetupDie looks items up in it.
        /// </summary>
        public void Add(DieWriter die)
        {
            _nowCu.Add(die);
            SetupDie(die);
        }


        public void AddCompilationUnit(CompilationUnit cu)
        {
            _compilationUnits.Add(cu);
            _nowCu = cu;
        }

        /// <summary>
        /// Runs two passes: all unit headers and bodies are read first, then each unit is decoded
        /// with the abbreviation table found at its header's offset. It reads the bytes stored by
        /// LoadBytes.
        /// </summary>
        public void Decode(DebugAbbrev debugAbbrev)
        {
            DebugAbbrev = debugAbbrev;
            BinaryReader reader = new BinaryReader(new MemoryStream(_data));

            while (reader.BaseStream.Position < Header.Size)
            {
                CompilationUnit cu = new CompilationUnit();
                cu.Load(reader);
                _compilationUnits.Add(cu);
            }

            foreach (CompilationUnit cu in _compilationUnits)
            {
                var table = DebugAbbrev.GetAbbrevTable(cu.Header.DebugAbbrevOffset);
                cu.Decode(table);
            }

            reader.Close();
        }

        public void End()
        {
        }
        public override byte[] GetBytes()
        {
            // Bytes are built or loaded once and then returned as they are, so Add calls made
            // afterwards do not change the result.
            if (_data != null) return _data;

            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            foreach (CompilationUnit cu in _compilationUnits)
            {
                // Offset 6 into a unit lies past the 4-byte unit length and 2-byte version of a
                // 32-bit DWARF unit header, where the abbreviation offset is stored.
                if (_relSection != null)
                    _relSection.Add((int)bw.BaseStream.Position + 6, DebugAbbrev.SymIdx, I386RelocationType.R_386_32); // + 6 is reloc.offset need.

                cu.Serialize(bw);
            }

            ms.Seek(0, SeekOrigin.Begin);
            _data = new byte[ms.Length];
            ms.Read(_data, 0, (int)ms.Length);
            ms.Close();

            return _data;
        }

        public void SetRelSection(RelocSection sec)
        {
            _relSection = sec;
            _relSection.SetRelocSect(this);
        }

        public override void LoadBytes(byte[] data)
        {
            _data = data;
        }
        /// <summary>
        /// Gives every DIE in the tree, children included, an abbreviation. One AbbrevItem is made
        /// per DIE runtime type and reused, and it is added to DebugAbbrev only when IndexOf does
        /// not already find it. The resulting index is stored on the DIE.
        /// </summary>
        void SetupDie(DieWriter die)
        {
            AbbrevItem ia;
            if (!abbrevMap.TryGetValue(die.GetType(), out ia))
            {
                ia = die.CreateAbbrevItem();
                abbrevMap[die.GetType()] = ia;
            }

            die.Abbrev = ia;
            int idx = DebugAbbrev.IndexOf(ia);
            if (idx == -1)
                idx = DebugAbbrev.Add(ia);

            die.AbbrevIdx = idx;
            if (_relSection != null)
                die.SetRelocSection(_relSection);

            foreach (DieWriter dieWriter in die.Child)
                SetupDie(dieWriter);
        }
        /// <summary>
        /// Caches abbreviation items by DIE class, so all DIEs of one class share the same item.
        /// </summary>
        Dictionary<Type, AbbrevItem> abbrevMap = new Dictionary<Type, AbbrevItem>();

        byte[] _data;
        CompilationUnit _nowCu;
        RelocSection _relSection;
        readonly List<CompilationUnit> _compilationUnits = new List<CompilationUnit>();

        public int Count => _compilationUnits.Count;

        public DebugAbbrev DebugAbbrev { private get; set; }
    }
}
