/*
 * Builds an ELF image in memory from the linker's ROM data, extra sections and symbols, then
 * writes it to a stream. SetRomData adds the main text section and records its index, and
 * AddSymbol later stamps that index on every non-absolute symbol, so ROM data must be set before
 * symbols are added. Extra sections are copied in as non-executable data sections, and the ROM
 * width becomes a flag in the ELF header. Save needs an output stream, which comes either from the
 * stream constructor or from SetStream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Assembly.Linker.Core.RomFormaters;
using Quaneno.Core;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Core;
using Quaneno.ElfFormat.Sections;

namespace Quaneno.Assembly.Linker.Core.Output
{
    internal class ElfOutput : ISetStreamOutputFile
    {
        private readonly IRomDataFormater _romDataFormater;
        private readonly Quaneno.ElfFormat.ElfFile elffile = new ElfFile();
        /// <summary>
        /// Section names that get a specific ELF section type instead of the one TextSection gives
        /// them; only ".note" is mapped here.
        /// </summary>
        private readonly Dictionary<string, ElfSectionType> sectionTypeMap = new Dictionary<string, ElfSectionType>
        {
            [".note"] = ElfSectionType.NOTE
        };

        private Stream _stream;
        /// <summary>
        /// Index of the ROM text section; it stays 0 until SetRomData runs.
        /// </summary>
        private int _textSectionIdx;

        public ElfOutput(Stream stream)
        {
            _stream = stream;
            _romDataFormater = new UnknownRomDataFormater();
        }

        /// <summary>
        /// This constructor leaves the output stream null, so SetStream must be called before Save
        /// or Save throws.
        /// </summary>
        public ElfOutput(IRomDataFormater romFormater)
        {
            _romDataFormater = romFormater;
        }

        public void AddExtSection(ILinkerErrorCollect ec, IEnumerable<IGetByteable> memorys)
        {
            foreach (var item in memorys)
            {
                AddExtSection(ec, item);
            }
        }

        public void AddExtSection(ILinkerErrorCollect ec, IGetByteable memory)
        {
            var sect = new TextSection(memory.Name, false);
            // Clearing the executable flag and the alignment makes the extra section a plain data
            // section rather than code.
            sect.Header.Flags &= ~SectionFlag.SHF_EXECINSTR;
            sect.Align = 0;
            if (this.sectionTypeMap.ContainsKey(memory.Name))
            {
                sect.Header.Type = this.sectionTypeMap[memory.Name];
            }

            sect.AddData(memory.GetBytes(ec));
            elffile.Add(sect);
        }

        public void AddSymbol(ISymbol sym, bool global)
        {
            if (!sym.CanUse())
            {
                return;
            }

            // Unnamed local symbols are dropped, but an unnamed global symbol is still added.
            if (string.IsNullOrEmpty(sym.Name) && !global)
            {
                return;
            }

            var entry = new SymbolEntry();
            // Absolute symbols get the ABS section index; every other symbol is tied to the ROM
            // text section recorded by SetRomData.
            if (sym is Symbols.AbsSymbol)
            {
                entry.Shndx = (int)SectionName.Abs;
            }
            else
            {
                entry.Shndx = _textSectionIdx;
            }

            entry.Type = ElfSymbolType.NOTYPE;
            if (global)
            {
                entry.Bind = SymbolBind.GLOBAL;
            }
            else
            {
                entry.Bind = SymbolBind.LOCAL;
            }

            // Weak binding replaces the global or local binding chosen above.
            if (sym.Type == SymbolType.Weak)
            {
                entry.Bind = SymbolBind.WEAK;
            }

            entry.Value = sym.GetValue();

            elffile.Symtab.Add(sym.Name, entry);
        }

        public ILineNumberResolver GetLineNumberTable()
        {
            // The line-number data is read back by saving the whole image to a memory stream and
            // parsing it again, so the table reflects everything added up to this call.
            Quaneno.ElfFormat.ElfFile reloaded;
            using (var ms = new MemoryStream())
            {
                this.elffile.Save(ms);
                ms.Seek(0, SeekOrigin.Begin);
                reloaded = new ElfFile(ms);
            }

            return new ElfLineNumberResolver(reloaded.LineNumber2);
        }

        public void Save()
        {
            if (_stream == null)
            {
                throw new Exception("not set output stream");
            }

            this.elffile.Save(_stream);
        }

        public void SetRomData(ILinkerErrorCollect ec, IList<IMemory> memorys)
        {
            int dataCount;
            byte[] data = _romDataFormater.GetData(memorys, ec, out dataCount);
            var sect = new TextSection();
            sect.AddData(data);
            this.elffile.Add(sect);
            _textSectionIdx = sect.SectIndex;
        }

        /// <summary>
        /// Only the one-byte and two-byte widths set a flag; any other value leaves the header
        /// flags unchanged.
        /// </summary>
        public void SetRomWidth(RomWidth romWidth)
        {
            if (romWidth == RomWidth.OneByte)
            {
                this.elffile.ElfHeader.Flags |= EI_Flag.ROM_ONE_BYTE;
            }
            else if (romWidth == RomWidth.TwoByte)
            {
                this.elffile.ElfHeader.Flags |= EI_Flag.ROM_TWO_BYTE;
            }
        }

        public void SetStream(Stream stream)
        {
            this._stream = stream;
        }
    }
}
