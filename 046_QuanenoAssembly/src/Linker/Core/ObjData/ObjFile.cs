/*
 * Loads one ELF object file, from disk or from bytes, and exposes its sections and symbols to the
 * linker. Loading runs in a fixed order. First, header flags give the ROM width and the
 * no-config-block flag. Next, relocations are mapped to the sections they patch, and every other
 * section is wrapped and indexed by its section number. Last, the ELF symbol table becomes local
 * and global symbol objects that point at those wrappers. Reference counting later walks the
 * sections through a counter created on first use, and section queries filter by name and
 * reference count.
 */
using Quaneno.Assembly.Linker.Core.Relocs;
using Quaneno.Assembly.Linker.Core.Sections;
using Quaneno.Assembly.Linker.Core.Symbols;
using Quaneno.Core;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Core;
using Quaneno.ElfFormat.Sections;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Assembly.Linker.Core.ObjData
{
    internal sealed partial class ObjFile : IObjFile
    {
        private readonly List<ISection> _absSections = new List<ISection>();
        private readonly LinkContext _context;
        private readonly Symbols.SymbolTable _localSymbol = new Symbols.SymbolTable();
        /// <summary>
        /// Maps a section index to the relocator for that section. It must be filled before
        /// LoadSections reads it.
        /// </summary>
        private readonly Dictionary<int, IRelocator> _relsecMap = new Dictionary<int, IRelocator>();
        private readonly SecListMap _secListMap = new SecListMap();
        /// <summary>
        /// Holds every loaded non-relocation section, keyed by its ELF index. Symbol entries
        /// resolve their Shndx through it.
        /// </summary>
        private readonly Dictionary<int, ISection> _sectionMap = new Dictionary<int, ISection>();
        private ElfFile _elfObj;
        private List<ISymbol> _globalSymbol = new List<ISymbol>();
        private Note _note = null;
        /// <summary>
        /// Created by the first AddRefSymbol or ReferenceUnknownSymbol call and reused afterwards.
        /// It stays bound to the global counter passed in that first call.
        /// </summary>
        private IReferenceCounter _refCounter;
        private RomWidth _romWidth;

        public bool NoCfgBlk;

        public ObjFile(string path, LinkContext context)
        {
            _context = context;
            this.Name = Path.GetFileName(path);
            using (var fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                LoadData(fs);
            }
        }

        public ObjFile(byte[] data, string fileName, LinkContext context)
        {
            _context = context;
            this.Name = fileName;
            using (var ms = new MemoryStream(data))
            {
                LoadData(ms);
            }
        }

        public IMaskRom MaskRom => _note?.MaskRom;

        public string Name { get; private set; }

        /// <summary>
        /// Offers the name to each section in turn and stops at the first that returns true, so
        /// later sections are not asked.
        /// </summary>
        public bool AddRefSymbol(string symName, IGlobalReferenceCounter counter)
        {
            if (_refCounter == null)
            {
                _refCounter = new ObjFileReferenceCounter(this, counter);
            }
            foreach (var item in _sectionMap)
            {
                if (item.Value.AddRefSymbol(symName, _refCounter))
                {
                    return true;
                }
            }

            return false;
        }

        public void CollectGlobalSymbol(ISymbolTable symbolTable)
        {
            foreach (ISymbol item in _globalSymbol)
            {
                symbolTable.AddSymbol(item);
            }
        }

        public ISection[] GetAbsSection()
        {
            return _absSections.ToArray();
        }

        /// <summary>
        /// Empty sections are left out, so a file whose sections all have size zero returns an
        /// empty array.
        /// </summary>
        public ISection[] GetAllSection()
        {
            List<ISection> list = new List<ISection>();
            foreach (var item in _sectionMap)
            {
                if (item.Value.GetSize() != 0)
                {
                    list.Add(item.Value);
                }
            }
            return list.ToArray();
        }

        public ISymbol[] GetDefinedSymbols()
        {
            return _localSymbol.GetDefinedSymbol();
        }

        public List<string> GetDependLib()
        {
            return ElfNoteUtil.GetDependLib(this._elfObj);
        }

        public RomWidth GetRomWidth()
        {
            return this._romWidth;
        }

        /// <summary>
        /// Names starting with .debug_ skip the reference filter and go through GetDbgSection.
        /// </summary>
        public ISection[] GetSectionByName(string name, bool ignoreNoRefernced)
        {
            if (name.StartsWith(".debug_", System.StringComparison.Ordinal))
            {
                return GetDbgSection(name);
            }
            return _secListMap.GetSections(name, ignoreNoRefernced);
        }

        /// <summary>
        /// Only sections already referenced, or named in the explicit segment list, report the
        /// unknown symbols they use.
        /// </summary>
        public void ReferenceUnknownSymbol(IGlobalReferenceCounter counter)
        {
            if (_refCounter == null)
            {
                _refCounter = new ObjFileReferenceCounter(this, counter);
            }

            foreach (var item in _sectionMap)
            {
                var sec = item.Value;
                if (sec.RefCount > 0 || counter.IsExplicitSegment(sec.Name))
                {
                    sec.ReferenceUnknownSymbol(_refCounter);
                }
            }
        }

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// All debug sections of that name are returned, regardless of count, but only when some
        /// normal section is referenced or the file has an absolute section; otherwise none are
        /// returned.
        /// </summary>
        private ISection[] GetDbgSection(string name)
        {
            if (_secListMap.HasAnyReferenced || _absSections.Count > 0)
            {
                return _secListMap.GetSections(name, false);
            }

            return new ISection[0];
        }

        private bool GetNoCfgBlk(ElfFile elfObj)
        {

            if (elfObj.ElfHeader.Flags.HasFlag(EI_Flag.NOCFGBLK))
            {
                return true;
            }
            return false;
        }

        private RomWidth GetRomWidth(ElfFile elfObj)
        {
            if (elfObj.ElfHeader.Flags.HasFlag(EI_Flag.RomWidth_8))
            {
                return RomWidth.OneByte;
            }
            if (elfObj.ElfHeader.Flags.HasFlag(EI_Flag.RomWidth_16))
            {
                return RomWidth.TwoByte;
            }
            return RomWidth.Undfine;
        }

        /// <summary>
        /// A global defined here is recorded twice. The local table gets an undefined placeholder
        /// under the plain name, which keeps its index in step with the ELF symbol table. The
        /// global list gets the defined symbol, marked Banksel for bank-type entries.
        /// </summary>
        private void InsertGlobalSym(string name, SymbolEntry sym)
        {
            _localSymbol.AddSymbol(new UndefineSymbol(name));

            ISymbol globalSym;
            if (sym.Shndx == 0xFFF2)
            {
                globalSym = new UndefineSymbol(name);
            }
            else
            {
                SymbolAttr attr = SymbolAttr.None;
                if (sym.Type == ElfSymbolType.STT_Bank)
                {
                    attr |= SymbolAttr.Banksel;
                }
                globalSym = new SectionSymbol(name, SymbolType.Normal, sym.Value, _sectionMap[sym.Shndx], attr);
            }
            _globalSymbol.Add(globalSym);
        }

        /// <summary>
        /// Local names are prefixed with the file name so that equal names from different files
        /// stay distinct. For example, loop in a.o becomes a.o:loop. An empty name stays empty.
        /// </summary>
        private void InsertNormalSym(string name, SymbolEntry sym)
        {
            if (!string.IsNullOrEmpty(name))
            {
                name = $"{this.Name}:{name}";
            }

            SymbolAttr attr = SymbolAttr.Local;
            if (sym.Type == ElfSymbolType.STT_Bank)
            {
                attr |= SymbolAttr.Banksel;
            }
            ISymbol tmp = new SectionSymbol(name, SymbolType.Normal, sym.Value, _sectionMap[sym.Shndx], attr);
            _localSymbol.AddSymbol(tmp);
        }

        /// <summary>
        /// Handles entries whose Shndx is not a loaded section. A nameless entry, with string
        /// offset 0, only advances the table index so that later indexes still line up. Index
        /// 0xFFF1 yields a file-prefixed absolute symbol holding the entry's value. Anything else
        /// becomes an undefined reference under the plain name.
        /// </summary>
        private void InsertUnknownSym(string name, SymbolEntry sym)
        {
            if (sym.Name == 0)
            {
                _localSymbol.IncSymbolIndex();
                return;
            }

            ISymbol tmp;
            if (sym.Shndx == 0xFFF1)
            {
                if (!string.IsNullOrEmpty(name))
                {
                    name = $"{this.Name}:{name}";
                }
                tmp = new AbsSymbol(name, SymbolType.Normal, sym.Value);
            }
            else
            {
                tmp = new UndefineSymbol(name);
            }
            _localSymbol.AddSymbol(tmp);
        }

        private void InsertWeakSym(string name, SymbolEntry sym)
        {
            _localSymbol.AddSymbol(new UndefineSymbol(name));

            SymbolAttr attr = SymbolAttr.None;
            if (sym.Type == ElfSymbolType.STT_Bank)
            {
                attr |= SymbolAttr.Banksel;
            }
            ISymbol globalSym = new SectionSymbol(name, SymbolType.Weak, sym.Value, _sectionMap[sym.Shndx], attr);
            _globalSymbol.Add(globalSym);
        }

        /// <summary>
        /// The order matters: sections need the relocation map, and symbols need the section map.
        /// </summary>
        private void LoadData(Stream stream)
        {
            _elfObj = new ElfFile(stream);
            _romWidth = GetRomWidth(_elfObj);
            NoCfgBlk = GetNoCfgBlk(_elfObj);
            GetRelSection();
            LoadSections();
            ProcessElfSymbolTable();
        }

        private void LoadOneSection(int index, Section sec)
        {
            ISection tmp;
            if (_relsecMap.ContainsKey(index))
            {
                var relsec = new RelocableElfSection(sec.Name, sec, _relsecMap[index]);
                tmp = relsec;
                SetRefCounter(relsec, index);
            }
            else
            {
                tmp = new ElfSection(sec.Name, sec);
            }

            // アブソリュートセクションの場合
            if (sec.Header.Addr != 0)
            {
                // A header address of 0 already marks a relocatable section, so -1 is how an
                // absolute section at address 0 is expressed.
                int addr = sec.Header.Addr;
                if (addr == -1)
                {
                    addr = 0;
                }
                tmp = new AbsoluteSection(tmp, addr);
                _absSections.Add(tmp);
            }
            else
            {
                this._secListMap.Add(tmp);
            }
            _sectionMap.Add(index, tmp);
            // A section named .note is parsed for assembler information; if there are several, the
            // last one sets _note.
            if( tmp.Name == ".note" )
            {
                _note = new Note(tmp, _context);
            }
        }

        private void LoadSections()
        {
            int count = _elfObj.SectionCount;
            for (int i = 0; i < count; i++)
            {
                var sec = _elfObj.GetSectionAt(i);
                // Relocation sections are not loaded as sections themselves, so their indices are
                // missing from _sectionMap.
                if (sec is RelocSection || sec is RelASection)
                {
                    continue;
                }

                LoadOneSection(i, sec);
            }
        }

        private void ProcessElfSymbolTable()
        {
            StringTable strTab = _elfObj.Strtab;

            // The loop below skips symbol entry 0, so the local table index is advanced once here
            // to keep both tables in step.
            _localSymbol.IncSymbolIndex();

            int count = _elfObj.Symtab.Count;
            for (int i = 1; i < count; i++)
            {
                SymbolEntry entry = _elfObj.Symtab[i];
                string name = strTab[entry.Name];
                // A symbol whose section was not loaded goes to InsertUnknownSym whatever its
                // binding. Only after that check does the binding choose global, weak or local
                // handling.
                if (!_sectionMap.ContainsKey(entry.Shndx))
                {
                    InsertUnknownSym(name, entry);

                    continue;
                }
                if (entry.Bind == SymbolBind.Global)
                {
                    InsertGlobalSym(name, entry);

                    continue;
                }

                if (entry.Bind == SymbolBind.Weak)
                {
                    InsertWeakSym(name, entry);
                    continue;
                }

                InsertNormalSym(name, entry);
            }
        }

        /// <summary>
        /// Attaches symbol collectors only when the file has a NyRel expression table and this
        /// section's relocator is a NyRelRelocator. The first expression table found serves every
        /// section.
        /// </summary>
        private void SetRefCounter(RelocableElfSection relsec, int index)
        {
            var ss = _elfObj.GetSectionByType(ElfSectionType.NyRelExpr);
            if (ss.Length == 0)
            {
                return;
            }
            ExprTable exprTable = (ExprTable)ss[0];
            NyRelRelocator relocator = _relsecMap[index] as NyRelRelocator;
            if (relocator == null)
            {
                return;
            }
            IReferenceSymbolCollector refCollector = new NyRelReferenceSymbolCollector(relocator.Section, exprTable, _elfObj.Strtab, _elfObj.Symtab);
            IDefinedSymbolCollector mySymbol = new SectionDefinedSymbolCollector(index, _elfObj.Symtab, _context);
            relsec.MySymbol = mySymbol;
            relsec.RefSymbol = refCollector;
        }
    }
}
