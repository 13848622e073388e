/*
 * Builds a relocatable ELF object. Each AddSection or ChangeSegment call creates a new text or bss
 * section paired with its own relocation section, and later bytes go to that latest section, with
 * addresses measured from its start. Pass 1 only records symbols and library notes; BeginPass2
 * rebuilds the ElfFile, re-adds the same note and expression table, and replays the saved symbols,
 * and relocations, absolute symbols and label-offset symbols are added only in pass 2. Relocation
 * expressions are masked and shifted into the expression table and referenced from relocation
 * entries. Macro snapshots are not kept, so macro rollback does nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Chips;
using Quaneno.Assembly.Service;
using Quaneno.Core;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Core;
using Quaneno.ElfFormat.Core.Exprs;
using Quaneno.ElfFormat.Sections;
using Quaneno.ElfFormat.Sections.Note;
using Quaneno.Util;
using Quaneno.Assembly.Asm.Configs;
using Quaneno.Assembly.Asm.Util;

namespace Quaneno.Assembly.Asm.BinFile
{
    internal abstract class AbstractBinGen : IBinFileGenerator, IMacroRollBackable
    {
        protected NoteSection Note;
        protected bool Pass2;
        readonly AsmConfigImp _config;
        readonly ExprTable _exprTable;
        readonly List<SymbolSave> _symList = new List<SymbolSave>();
        readonly IServiceProvider _provider;
        readonly WordLength _romWidth;
        /// <summary>
        /// Name reused when AddSection is called with no name and no offset; null before the first
        /// section of a pass.
        /// </summary>
        string _lastSegmentName;
        SymbolTable _symTab;

        /// <summary>
        /// The note and expression table are created once and re-added to each new ElfFile by
        /// Initial, so they outlive the passes.
        /// </summary>
        protected AbstractBinGen(IServiceProvider provider, AsmConfigImp config, WordLength romWidth)
        {
            _config = config;
            _romWidth = romWidth;
            _provider = provider;
            InternalFile = new ElfFile();
            _symTab = InternalFile.Symtab;

            Note = new NoteSection();
            InternalFile.Add(Note);

            _exprTable = new ExprTable();
            InternalFile.Add(_exprTable);
        }

        public IErrorCollect ErrorCollect { get; set; }

        public ElfFile InternalFile { get; private set; }
        protected NyRelSection RelocSection { get; private set; }

        protected IDataSection TextSection { get; private set; }

        public abstract void AddSourceFile(string fileName);

        public abstract void AddSymbolBanksel();

        public abstract void MacroEnter(ISrcLoc loc, string macroName);

        public abstract void MacroLeave();

        public abstract void SetTagForNextInst(NyasmLineNumberTag tag);

        protected abstract void InitSection(IServiceProvider provider);

        #region IBinFileGenerator Members

        public void AcceptMacro()
        {

        }

        /// <summary>
        /// Pass 2 only; unlike the label symbols, these are not saved or replayed.
        /// </summary>
        public void AddAbsSymbol(string name, int value)
        {
            if (!Pass2)
                return;
            var sym = new SymbolEntry
            {
                Shndx = (ushort)SectionName.Abs,
                Value = value
            };
            InternalFile.Symtab.Add(name, sym);
        }

        /// <summary>
        /// If no section exists yet, a default one is opened; the code span is recorded at the
        /// section's current size, before the bytes are appended.
        /// </summary>
        public virtual void AddData(ISrcLoc srcLoc, params byte[] data)
        {
            if (TextSection == null)
                AddSection(null, 0, 0, 0);
            _provider.GetService<ICodeSpanService>().AddCodeSpan(TextSection.SectIndex, (int)TextSection.Size, data.Length, _romWidth);
            TextSection.AddData(data);
        }

        public void AddLibraryPragma(string lib_name)
        {
            if (!Pass2)
            {
                var lib_note = new StringNoteItem();
                lib_note.Name = "dependency-library";
                lib_note.Description = lib_name;
                Note.Add(lib_note);
            }
        }

        public virtual void AddOpcode(ISrcLoc srcLoc, params byte[] code)
        {
            if (TextSection == null)
                AddSection(null, 0, 0, 0);
            _provider.GetService<ICodeSpanService>().AddCodeSpan(TextSection.SectIndex, (int)TextSection.Size, code.Length, _romWidth);
            TextSection.AddData(code);
        }

        public void AddReloc(IExpr expr, IRelocInfo relocInfo)
        {
            if (!Pass2)
                return;
            if (TextSection == null)
                AddSection(null, 0, 0, 0);
            var rel = new NyRelEntry();
            // A field narrower than the instruction bus gets its value masked: Width 8,
            // InstBusWidth 16 gives mask 0xFF and expr & 0xFF, unless the expression already ends
            // in that exact mask.
            if (relocInfo.Width > 0 && relocInfo.Width < relocInfo.InstBusWidth)
            {
                var mask = (1 << relocInfo.Width) - 1;
                if (!(expr is BitAndExpr bitAnd && bitAnd.Rhs is NumberExpr andNum && andNum.Number == mask))
                    expr = new BitAndExpr(expr, new NumberExpr(mask));
            }
            // A field starting at bit Offset is shifted into place, so the linker writes it there.
            if (relocInfo.Offset > 0)
            {
                expr = new LeftShiftExpr(expr, new NumberExpr(relocInfo.Offset));
            }
            rel.InfoExprOffset = _exprTable.Add(expr);
            // Position is the section's current size plus TextOffset from the relocation info.
            rel.Offset = (int)TextSection.Size + relocInfo.TextOffset;
            rel.InfoType = RelocInfoConverter.ConvertToNyRelocationType(relocInfo);
            RelocSection.Add(rel);
        }

        /// <summary>
        /// Each call adds a new ScaleTable section to the file and loads the table into it.
        /// </summary>
        public void AddScale(SectionName sectionName, int scaleId, byte[] scaleTable)
        {
            var secSym = new ScaleTable(sectionName);
            InternalFile.Add(secSym);
            secSym.LoadScale(scaleId, scaleTable);
        }

        public virtual void AddSection(string name, int offset, int align_low, int align_bitcount)
        {
            // A nameless section with an address becomes the absolute code section; a nameless one
            // at offset 0 continues under the last segment's name.
            if (name == null && offset != 0)
                name = EnumEx.GetDescription(SectionName.AbsCodeSection);
            else if (name == null)
                name = _lastSegmentName;
            if (align_low > 0 && align_bitcount == 0)
            {
                // align_bitcount is derived from align_low by counting bits (0x40 gives 7), with
                // word ROM raised to at least 6.
                var i = align_low;
                while (i > 0)
                {
                    i = i >> 1;
                    align_bitcount++;
                }
                if (_romWidth == WordLength.Word && align_bitcount < 6)
                    align_bitcount = 6;

            }
            // If only a bit count is given, the alignment is 2 to that power: 6 gives 64; a given
            // align_low is stored as Align unchanged.
            if (align_low == 0 && align_bitcount > 0)
            {
                align_low = 1 << align_bitcount;
            }
            var text = new TextSection(name, true)
            {
                StartAddr = offset,
                Align = align_low
            };
            var rel = new NyRelSection();
            AddSection(text, rel);
        }

        /// <summary>
        /// Pass 1 only, and only saved in _symList; the symbol table gets it in BeginPass2.
        /// </summary>
        public void AddSymbol(string name, SymbolBind binding, ElfSymbolType type)
        {
            if (Pass2)
                return;
            var sym = new SymbolEntry();
            sym.Bind = binding;
            // Global and weak symbols are recorded as undefined at value 0; others are labels in
            // the current section at its current size.
            if (binding == SymbolBind.Global || binding == SymbolBind.Weak)
            {
                sym.Shndx = (ushort)SectionName.Undef;
                sym.Value = 0;
            }
            else
            {
                if (TextSection == null)
                    AddSection(null, 0, 0, 0);
                sym.Shndx = TextSection.SectIndex;
                sym.Value = (int)TextSection.Size;
                sym.Type = type;
            }
            _symList.Add(new SymbolSave(name, sym));
        }

        /// <summary>
        /// Pass 2 only: copies the saved entry of label_symbol_name and adds offset to its value,
        /// doubled in word ROM (offset 3 gives 6); an unknown label adds nothing.
        /// </summary>
        public void AddSymbol(string name, string label_symbol_name, int offset)
        {
            if (!Pass2)
                return;
            var labelSymName = label_symbol_name;
            var saveSym = _symList.Find(s => s.Name == labelSymName);
            if (saveSym == null)
                return;
            if (_romWidth == WordLength.Word)
                offset *= 2;
            var sym = (SymbolEntry)saveSym.Sym.Clone();
            sym.Value += offset;
            InternalFile.Symtab.Add(name, sym);
        }

        public void BeginMacro()
        {

        }

        public void BeginPass2(IServiceProvider provider)
        {
            Initial();
            Pass2 = true;
            foreach (var symbolSave in _symList)
                InternalFile.Symtab.Add(symbolSave.Name, symbolSave.Sym);
        }

        /// <summary>
        /// Every call opens a new section even for a name used before; "bss" gets an uninitialized
        /// section, others a text section.
        /// </summary>
        public void ChangeSegment(string name)
        {
            name = name.ToLower();
            if (name.Equals("bss", StringComparison.OrdinalIgnoreCase))
                AddSection(new BssSection(), new NyRelSection());
            else
                AddSection(new TextSection(name, true), new NyRelSection());
            var resetVectorRelocMod = _provider.GetService<IResetVectorRelocMod>();
            if (resetVectorRelocMod != null)
                resetVectorRelocMod.ChangeSegmentHook(name);
        }

        public int GetAddr()
        {
            return TextSection == null ? 0 : (int)TextSection.Size;
        }

        public IDataSection GetCurrentTextSection()
        {
            return TextSection;
        }

        public int GetSectionIndex()
        {
            return TextSection == null ? 0 : TextSection.SectIndex;
        }

        /// <summary>
        /// -1 when no section is open, unlike GetAddr and GetSectionIndex, which give 0.
        /// </summary>
        public int GetSectionOffset()
        {
            return TextSection == null ? -1 : TextSection.Header.Addr;
        }

        public string GetSegmentName()
        {
            if (TextSection == null)
                AddSection(null, 0, 0, 0);
            return TextSection.Name;
        }

        public int GetSymbolIndex(string name)
        {
            return _symTab.IndexOf(name);
        }

        /// <summary>
        /// Clears the last segment name and current section so each pass opens sections the same
        /// way; the next emission creates a default section lazily.
        /// </summary>
        public void Initial()
        {
            _lastSegmentName = null;
            InternalFile = new ElfFile();
            if (_romWidth == WordLength.Byte)
                InternalFile.ElfHeader.Flags |= EI_Flag.Byte;
            else if (_romWidth == WordLength.Word)
                InternalFile.ElfHeader.Flags |= EI_Flag.Word;
            if (_config.NoCfgBlk)
                InternalFile.ElfHeader.Flags |= EI_Flag.CcBlk;

            InternalFile.Add(Note);
            InternalFile.Add(_exprTable);
            InitSection(_provider);
            _symTab = InternalFile.Symtab;
            TextSection = null;
        }

        /// <summary>
        /// Changes the saved pass-1 entry itself; because BeginPass2 re-adds those same objects,
        /// the new section and value show up in pass 2.
        /// </summary>
        public void ModifySymbolToCurrentLocation(string name)
        {
            var sym = _symList.Find(s => s.Name == name).Sym;
            if (TextSection == null)
                AddSection(null, 0, 0, 0);
            sym.Shndx = TextSection.SectIndex;
            sym.Value = (int)TextSection.Size;
        }

        public void Reset(IServiceProvider provider)
        {
            Initial();
            Pass2 = false;
            _symList.Clear();
        }

        public void RollBackMacro()
        {
        }

        public virtual void Save(Stream outStream)
        {
            Note.Add(new AsmInfoXmlNoteItem(_config));
            InternalFile.Save(outStream);
        }

        #endregion

        /// <summary>
        /// Makes the section current, links its relocation section to it and to the symbol table,
        /// and adds both to the file.
        /// </summary>
        protected virtual void AddSection(IDataSection text, NyRelSection rel)
        {
            _lastSegmentName = text.Name;
            TextSection = text;
            InternalFile.Add(TextSection);
            RelocSection = rel;
            RelocSection.SetRelocSect(TextSection);
            RelocSection.Header.Link = InternalFile.Symtab.SectIndex;
            InternalFile.Add(RelocSection);
        }
    }

    /// <summary>
    /// Note holding assembler details as XML: an asm_info element with a version attribute and a
    /// comp_info child.
    /// </summary>
    class AsmInfoXmlNoteItem : StringNoteItem
    {
        const int Version = 1;

        public AsmInfoXmlNoteItem(AsmConfigImp config)
        {
            Name = "asm_info";
            Description = GetDescription(config);
        }

        static string GetDescription(AsmConfigImp config)
        {
            var xml = new System.Xml.XmlDocument();
            var asm = xml.CreateElement("asm_info");
            xml.AppendChild(asm);
            asm.SetAttribute("version", Version.ToString());
            var info = xml.CreateElement("comp_info");
            asm.AppendChild(info);
            info.SetAttribute("client", config.ClientName);
            info.SetAttribute("host_tool", config.HostTool);
            info.SetAttribute("asm_version", config.NYASM_Version.FullVersion);
            // The build time is stored as DateTime ticks, not as a formatted date.
            info.SetAttribute("build_date", DateTime.Now.Ticks.ToString());
            info.SetAttribute("file", Path.GetFileName(config.AsmFileName));
            info.SetAttribute("icbody", config.IcBody.ToString());
            // A func element is added only when that optimization option is on.
            if (config.IxbeZo_OptimizeMPG)
            {
                var func = xml.CreateElement("func");
                func.SetAttribute("name", "IxbeZo-OptimizeMPG");
                info.AppendChild(func);
            }
            return xml.OuterXml;
        }
    }
}
