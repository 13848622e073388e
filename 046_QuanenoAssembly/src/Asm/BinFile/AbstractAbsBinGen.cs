/*
 * Builds an absolute-address ROM image. Opcodes and data are appended to address-keyed DataSection
 * buffers, and Pc holds the byte address of the next emitted byte. AddSection moves to a new or
 * existing start address and pads for alignment. BeginMacro, RollBackMacro and AcceptMacro
 * snapshot and restore that state. Symbols recorded in pass 1 are replayed into the fresh ElfFile
 * by BeginPass2, and later label symbols are ignored. Save may first insert a config block, then
 * LayoutAllSection joins all sections in address order into one text section, padding gaps and
 * reporting overlaps and overflow; in word-wide ROM every address here is a byte address, twice
 * the word address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Chips;
using Quaneno.Assembly.Files;
using Quaneno.Assembly.Service;
using Quaneno.Core;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Core;
using Quaneno.ElfFormat.Sections;
using Quaneno.ElfFormat.Sections.Note;
using Quaneno.Util;
using Quaneno.Assembly.Asm.Configs;

namespace Quaneno.Assembly.Asm.BinFile
{
    internal abstract class AbstractAbsBinGen : IBinFileGenerator, IMacroRollBackable
    {
        protected readonly IServiceProvider provider;
        /// <summary>
        /// Byte address where the next opcode or data byte lands; it is also reported as the label
        /// address by GetAddr and AddSymbol.
        /// </summary>
        protected int Pc;
        readonly AsmConfigImp _config;
        readonly List<SymbolSave> _symList = new List<SymbolSave>();
        readonly WordLength _romWidth;
        /// <summary>
        /// Keyed by StartAddr; being sorted, it lets LayoutAllSection walk sections in ascending
        /// address order.
        /// </summary>
        readonly SortedList<int, DataSection> _sections;
        /// <summary>
        /// -1 means no macro snapshot is pending.
        /// </summary>
        int _beginMacroPc = -1;
        /// <summary>
        /// Section start addresses that existed when the macro began; RollBackMacro drops every
        /// other key.
        /// </summary>
        HashSet<int> _macroSectionKeys;
        DataSection _beginMacroSection;
        DataSection _currentSection;
        NoteSection _note;
        bool _pass2;

        /// <summary>
        /// The single ELF section that receives every byte at Save; symbols take its section index.
        /// </summary>
        TextSection _textSection;

        /// <summary>
        /// Starts with one empty section at address 0 so emission works before any AddSection;
        /// Initial replaces it for each pass.
        /// </summary>
        protected AbstractAbsBinGen(IServiceProvider provider, AsmConfigImp config, WordLength romWidth)
        {
            _config = config;
            _romWidth = romWidth;
            this.provider = provider;

            _sections = new SortedList<int, DataSection>();
            _currentSection = new DataSection();
            _sections.Add(_currentSection.StartAddr, _currentSection);

            Rom = new RomUsage();
        }

        public IErrorCollect ErrorCollect { get; set; }

        public ElfFile InternalFile { get; set; }
        public RomUsage Rom { get; private set; }

        public abstract void AddSourceFile(string fileName);

        public abstract void MacroEnter(ISrcLoc loc, string macroName);

        public abstract void MacroLeave();

        public abstract void SetTagForNextInst(NyasmLineNumberTag tag);

        protected abstract void InitSection();

        #region IBinFileGenerator Members

        /// <summary>
        /// Only clears the marker; sections and bytes written by the macro are kept.
        /// </summary>
        public void AcceptMacro()
        {
            _beginMacroPc = -1;
        }

        /// <summary>
        /// Names are lowercased, matching the lookups in GetSymbolIndex and
        /// ModifySymbolToCurrentLocation.
        /// </summary>
        public void AddAbsSymbol(string name, int value)
        {
            name = name.ToLower();
            var sym = new SymbolEntry
            {
                Shndx = (ushort)SectionName.Abs,
                Value = value
            };
            InternalFile.Symtab.Add(name, sym);
        }

        /// <summary>
        /// Writing into the reserved range is reported but the bytes are still emitted; the code
        /// span is recorded at the section's end address before the bytes are appended.
        /// </summary>
        public virtual void AddData(ISrcLoc srcLoc, params byte[] data)
        {
            if (!_config.UnlockRsvMem && IsResvMem(Pc))
            {
                ErrorCollect.AddMessage(MessageCode.E00142);
            }
            provider.GetService<ICodeSpanService>().AddCodeSpan(GetSectionIndex(), _currentSection.EndAddr, data.Length, _romWidth);
            _currentSection.Datas.AddRange(data);
            // Word ROM stores whole 2-byte words, so an odd-length block is reported and padded
            // with a zero byte; 3 bytes are stored as 4.
            if (_romWidth == WordLength.Word && (data.Length & 1) != 0)
            {
                ErrorCollect.AddMessage(MessageCode.E11249);
                _currentSection.Datas.Add(0);
            }
            Pc += data.Length;
            Rom.SetDataPc(Pc);
        }

        public void AddLibraryPragma(string lib_name)
        {
        }

        /// <summary>
        /// Same path as AddData without the odd-length padding, and it moves the program counter in
        /// RomUsage instead of the data counter.
        /// </summary>
        public virtual void AddOpcode(ISrcLoc srcLoc, params byte[] code)
        {
            if (!_config.UnlockRsvMem && IsResvMem(Pc))
            {
                ErrorCollect.AddMessage(MessageCode.E00142);
            }
            provider.GetService<ICodeSpanService>().AddCodeSpan(GetSectionIndex(), _currentSection.EndAddr, code.Length, _romWidth);
            _currentSection.Datas.AddRange(code);
            Pc += code.Length;
            Rom.SetProgramPc(Pc);
        }

        public void AddReloc(IExpr expr, IRelocInfo relocInfo)
        {
        }

        /// <summary>
        /// Scale tables go at fixed byte addresses and leave Pc and the current section unchanged;
        /// unknown names give -1 and are skipped, and a clash with an existing start address is
        /// reported and the table dropped.
        /// </summary>
        public void AddScale(SectionName sectionName, int scaleId, byte[] scaleTable)
        {
            int offset = GetScaleAddress(sectionName);
            if (offset > 0)
            {
                var section = new DataSection { StartAddr = offset };
                section.Datas.AddRange(scaleTable);
                if (_sections.ContainsKey(offset))
                {
                    ErrorCollect.AddMessage(MessageCode.E00147, string.Format("0x{0:X}", offset));
                    return;
                }
                _sections.Add(offset, section);
            }
        }

        /// <summary>
        /// offset 0 keeps the current section and only aligns; -1 means an explicit address 0,
        /// since 0 is already taken as "no change".
        /// </summary>
        public virtual void AddSection(string name, int offset, int align_low, int align_bitcount)
        {
            if (align_low > 0 && align_bitcount == 0)
            {
                // Counts the bits needed to hold align_low: 0x40 shifts to zero in 7 steps, so
                // align_bitcount becomes 7; word ROM is raised to at least 6.
                var i = align_low;
                while (i > 0)
                {
                    i = i >> 1;
                    align_bitcount++;
                }
                if (_romWidth == WordLength.Word && align_bitcount < 6)
                    align_bitcount = 6;
            }
            if (offset != 0)
            {
                if (offset == -1)
                    offset = 0;
                // The reset vector service may move the requested address before the section is
                // looked up, and is told of the final address afterwards.
                var resetVectorMod = provider.GetService<IResetVectorMod>();
                offset = resetVectorMod.SectionCreatingHook(offset);
                if (_sections.TryGetValue(offset, out _currentSection))
                {
                    // Reopening an address that already holds bytes is reported (as a word address
                    // in word ROM) and the old bytes are discarded.
                    if (_currentSection.Datas.Count > 0)
                    {
                        var addr = offset;
                        if (_romWidth == WordLength.Word)
                            addr = addr / 2;
                        ErrorCollect.AddMessage(MessageCode.E00147, string.Format("0x{0:X}", addr));
                        _currentSection.Datas.Clear();
                    }
                }
                else
                {
                    _currentSection = new DataSection { StartAddr = offset };
                    _sections.Add(_currentSection.StartAddr, _currentSection);
                }
                Pc = offset;
                resetVectorMod.SectionCreatedHook(offset);
            }

            if (align_bitcount > 0)
            {
                // mask has align_bitcount-1 low bits set; Pc is rounded down to that boundary and
                // align_low's low bits are added, then one step up if that falls below Pc. Byte
                // ROM, Pc 0x45, align_low 0x40: mask 0x3F, next 0x40 < 0x45, so next 0x80 and 0x3B
                // pad bytes.
                var mask = 0;
                for (var i = 1; i < align_bitcount; i++)
                {
                    mask = (mask << 1) | 1;
                }
                var next = Pc & ~mask;
                if ((align_low & mask) > 0)
                    next |= align_low;
                if (next < Pc)
                {
                    next += mask + 1;
                    if ((align_low & mask) > 0)
                        next |= align_low;
                }
                var padSize = next - Pc;
                var mpgInfo = _config.GetMaskRom();
                if (_romWidth == WordLength.Word)
                {
                    // Word ROM pads with an all-ones word of RomBusWidth bits, low byte first;
                    // padding goes through AddData so Pc and RomUsage advance.
                    var bbb = (1 << mpgInfo.RomBusWidth) - 1;
                    var data = new[] { (byte)bbb, (byte)(bbb >> 8) };
                    padSize /= 2;
                    for (var i = 0; i < padSize; i++)
                        AddData(null, data);
                }
                else if (_romWidth == WordLength.Byte)
                {
                    var data = new[] { (byte)0xff };
                    for (var i = 0; i < padSize; i++)
                        AddData(null, data);
                }
            }
        }

        /// <summary>
        /// Binding and type are ignored; every symbol is a label at the current Pc.
        /// </summary>
        public void AddSymbol(string name, SymbolBind binding, ElfSymbolType type)
        {
            AddSymbol(name, null, Pc);
        }

        /// <summary>
        /// Pass 1 only: the entry is saved in _symList so BeginPass2 can replay it, keeping forward
        /// references resolved in pass 2.
        /// </summary>
        public void AddSymbol(string name, string label_symbol_name, int offset)
        {
            if (_pass2)
                return;

            var sym = new SymbolEntry
            {
                Bind = SymbolBind.Global,
                Shndx = _textSection.SectIndex,
                Value = offset
            };
            InternalFile.Symtab.Add(name, sym);
            _symList.Add(new SymbolSave(name, sym));
        }

        public void AddSymbolBanksel()
        {
        }

        /// <summary>
        /// Snapshot for RollBackMacro: start Pc, existing section keys and the then-current
        /// section.
        /// </summary>
        public void BeginMacro()
        {
            _beginMacroPc = Pc;
            _macroSectionKeys = new HashSet<int>(_sections.Keys);
            _beginMacroSection = _currentSection;
        }

        /// <summary>
        /// Initial clears the ElfFile and all sections, then the pass-1 symbol entries are re-added
        /// with their pass-1 values.
        /// </summary>
        public void BeginPass2(IServiceProvider provider)
        {
            Initial();
            _pass2 = true;
            foreach (var symbolSave in _symList)
                InternalFile.Symtab.Add(symbolSave.Name, symbolSave.Sym);
        }

        public void ChangeSegment(string name)
        {
        }

        public int GetAddr()
        {
            return Pc;
        }

        public IDataSection GetCurrentTextSection()
        {
            return _textSection;
        }

        public int GetSectionIndex()
        {
            return _textSection?.SectIndex ?? 0;
        }

        public int GetSectionOffset()
        {
            return 0;
        }

        public string GetSegmentName()
        {
            return ".text";
        }

        public int GetSymbolIndex(string name)
        {
            name = name.ToLower();
            return InternalFile.Symtab.IndexOf(name);
        }

        /// <summary>
        /// Each pass gets a new ElfFile; the note goes in first, subclass sections via InitSection
        /// next, then the text section, and the section map restarts with one empty section at 0.
        /// </summary>
        public virtual void Initial()
        {
            InternalFile = new ElfFile();
            if (_romWidth == WordLength.Byte)
                InternalFile.ElfHeader.Flags |= EI_Flag.Byte;
            else if (_romWidth == WordLength.Word)
                InternalFile.ElfHeader.Flags |= EI_Flag.Word;
            if (_config.NoCfgBlk)
                InternalFile.ElfHeader.Flags |= EI_Flag.CcBlk;

            _note = new NoteSection();
            InternalFile.Add(_note);
            InitSection();
            _textSection = new TextSection { StartAddr = -1 };//mark for allocate
            InternalFile.Add(_textSection);

            _sections.Clear();
            _currentSection = new DataSection();
            _sections.Add(0, _currentSection);

            Pc = 0;
        }

        public void ModifySymbolToCurrentLocation(string name)
        {
            name = name.ToLower();
            InternalFile.Symtab.Find(name).Value = Pc;
        }

        /// <summary>
        /// Unlike BeginPass2, also forgets the saved symbols, so the next pass starts as a first
        /// pass.
        /// </summary>
        public void Reset(IServiceProvider provider)
        {
            Initial();
            _pass2 = false;
            _symList.Clear();
        }

        public void RollBackMacro()
        {
            // Drops every section created since the macro began, then trims the bytes the
            // macro wrote past _beginMacroPc from the section that was current when it began.
            foreach (var i in (from kvp in _sections
                               where !_macroSectionKeys.Contains(kvp.Key)
                               select kvp.Key).ToList())
            {
                _sections.Remove(i);
            }
            if (_sections.Count > 0)
            {
                _currentSection = _beginMacroSection;
                // Bytes past _beginMacroPc are cut from the snapshot section: a section at 0x100
                // holding 0x30 bytes with the macro begun at 0x120 loses its last 0x10.
                var removedLength = _currentSection.StartAddr + _currentSection.Datas.Count - _beginMacroPc;
                if (removedLength > 0)
                    _currentSection.Datas.RemoveRange(_currentSection.Datas.Count - removedLength, removedLength);
            }
            Pc = _beginMacroPc;
            _beginMacroPc = -1;
        }

        /// <summary>
        /// XC35 chips skip the config block; for others a failed insert has already been reported
        /// and nothing is written.
        /// </summary>
        public virtual void Save(Stream outStream)
        {
            _note.Add(new AsmInfoXmlNoteItem(_config));
            var mask = _config.GetMaskRom();
            if (mask.Family != ChipFamily.XC35 && !InsertConfigBlock(mask))
                return;
            LayoutAllSection(mask);
            InternalFile.Save(outStream);
        }

        /// <summary>
        /// Byte addresses of the fixed scale tables; several names share 0x800, so two of them in
        /// one build clash in AddScale.
        /// </summary>
        int GetScaleAddress(SectionName sectionName)
        {
            if (sectionName == SectionName.ModS_LowForA2)
                return 0x800;
            if (sectionName == SectionName.ModS_HighForA2)
                return 0xC00;
            if (sectionName == SectionName.ModS_LowForA1)
                return 0x800;
            if (sectionName == SectionName.ModS_HighForA1)
                return 0x1000;
            if (sectionName == SectionName.CurrentToneScale)
                return 0x800;
            if (sectionName == SectionName.NoiseScale)
                return 0x900;
            return -1;
        }

        /// <summary>
        /// Returns false after reporting E00172 for a missing or unparsable config file and E00173
        /// when its IC body differs from the configured one; with NoCfgBlk set, no block is needed.
        /// </summary>
        bool InsertConfigBlock(IMicronMaskRom mask)
        {
            if (_config.NoCfgBlk)
                return true;

            if (!File.Exists(_config.CbFileName))
            {
                ErrorCollect.AddMessage(MessageCode.E00172);
                return false;
            }
            RiffConfigBlock riffConfigBlock;
            if (!RiffConfigBlockFileReader.TryParseFile(_config.CbFileName, out riffConfigBlock))
            {
                ErrorCollect.AddMessage(MessageCode.E00172);
                return false;
            }
            if (!riffConfigBlock.Icbody.Equals(EnumEx.GetDescription(_config.IcBody), StringComparison.OrdinalIgnoreCase))
            {
                ErrorCollect.AddMessage(MessageCode.E00173);
                return false;
            }

            // The block goes at the reserved ROM start, doubled for word ROM, except XC62, which
            // always uses 0x80.
            var offset = mask.ReservedRomStartAddress;
            if (_romWidth == WordLength.Word)
                offset *= 2;
            if (mask.Family == ChipFamily.XC62)
                offset = 0x80;
            var section = new DataSection { StartAddr = offset, IsConfig = true };
            section.Datas.AddRange(riffConfigBlock.Data);
            // A section already starting at this offset is reported as an overlap.
            if (_sections.ContainsKey(offset))
            {
                ErrorCollect.AddMessage(MessageCode.E00147, string.Format("0x{0:X}", offset));
                return false;
            }
            _sections.Add(offset, section);
            return true;
        }

        /// <summary>
        /// Inclusive range check on the mask's reserved ROM addresses, doubled for word ROM; no
        /// mask means nothing is reserved.
        /// </summary>
        bool IsResvMem(int pc)
        {
            var mask = _config.GetMaskRom();
            if (mask == null)
                return false;
            if (_romWidth == WordLength.Word)
            {
                if (pc < mask.ReservedRomStartAddress * 2)
                    return false;
                if (pc > (mask.ReservedRomEndAddress * 2))
                    return false;
            }
            else
            {
                if (pc < mask.ReservedRomStartAddress)
                    return false;
                if (pc > (mask.ReservedRomEndAddress))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Sections are appended in address order, so text size equals the next free byte address
        /// at each step.
        /// </summary>
        void LayoutAllSection(IMicronMaskRom mask)
        {
            foreach (var kvp in _sections)
            {
                var section = kvp.Value;
                // A config section starting past the last two ROM words is kept out of the program
                // image and written as its own ConfigBlock section.
                if (section.IsConfig && section.StartAddr > (mask.RomSizeInWord - 2) * 2)
                {
                    var block = new TextSection(EnumEx.GetDescription(SectionName.ConfigBlock), true);
                    block.AddData(section.Datas.ToArray());
                    InternalFile.Add(block);
                    continue;
                }
                // Text already past this start means the previous section ran into this one; the
                // bytes are still appended after it.
                if (_textSection.Size > section.StartAddr)
                {
                    // check space
                    var addr = section.StartAddr;
                    if (_romWidth == WordLength.Word)
                        addr = addr / 2;
                    ErrorCollect.AddMessage(MessageCode.E00147, string.Format("0x{0:X}", addr));
                }
                if (_textSection.Size < section.StartAddr)
                {
                    Padding(mask, section.StartAddr);
                }
                _textSection.AddData(section.Datas.ToArray());
                // With ProgramChecksum on, the last two words are kept free: a 0x1000-word program
                // ROM allows 0x1FFC bytes.
                var offset = 2;
                if (!_config.ProgramChecksum)
                    offset = 0;
                if (_textSection.Size > (mask.ProgramRomSizeInWord - offset) * 2)
                {
                    // check space
                    ErrorCollect.AddMessage(MessageCode.E00143);
                }
            }
        }

        /// <summary>
        /// Fills the text section up to endAddr with blank ROM: all ones of RomBusWidth bits per
        /// word (zero for XC35) or 0xFF per byte.
        /// </summary>
        void Padding(IMicronMaskRom mask, int endAddr)
        {
            if (_textSection.Size < endAddr)
            {
                if (_romWidth == WordLength.Word)
                {
                    var bbb = (1 << mask.RomBusWidth) - 1;

                    if (mask.Family == ChipFamily.XC35)
                        bbb = 0;

                    var data = new[] { (byte)bbb, (byte)(bbb >> 8) };
                    while ((_textSection.Size < endAddr))
                        _textSection.AddData(data);
                }
                else if (_romWidth == WordLength.Byte)
                {
                    var data = new[] { (byte)0xff };
                    while (_textSection.Size < endAddr)
                        _textSection.AddData(data);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Bytes to be placed starting at StartAddr; EndAddr is the address just past the last byte.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("DataSection {StartAddr}~{EndAddr}")]
    class DataSection
    {
        public DataSection()
        {
            Datas = new List<byte>();
        }

        public List<byte> Datas { get; private set; }
        public int EndAddr => StartAddr + Datas.Count;
        public bool IsConfig { get; set; }

        public int StartAddr { get; set; }
    }

    /// <summary>
    /// A symbol name with the entry created in pass 1, kept so BeginPass2 can add the same entry
    /// again.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("SymbolSave {Name}")]
    class SymbolSave
    {
        public SymbolSave(string name, SymbolEntry sym)
        {
            Name = name;
            Sym = sym;
        }

        public string Name { get; private set; }

        public SymbolEntry Sym { get; private set; }
    }
}
