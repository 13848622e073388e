using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Assembly.Disa.Utils;
using Quaneno.Core;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Sections;

namespace Quaneno.Assembly.Disa.Factorys
{
    /// <summary>
    /// Reads the input of the disassembler: an ELF file written by the assembler or the linker
    /// (one input section per code section), or any other file as a raw ROM image.
    /// </summary>
    internal static class InputFileFactory
    {
        private static readonly byte[] ElfMagic = { 0x7F, (byte)'E', (byte)'L', (byte)'F' };

        public static IInputSection[] LoadFile(string filename, DisaConfig config)
        {
            var bytes = File.ReadAllBytes(filename);
            if (bytes.Length >= 4 && bytes.Take(4).SequenceEqual(ElfMagic))
            {
                return LoadElf(bytes, config);
            }
            return new IInputSection[] { new RawInputSection(bytes, config) };
        }

        private static IInputSection[] LoadElf(byte[] bytes, DisaConfig config)
        {
            ElfFile elf;
            using (var ms = new MemoryStream(bytes))
            {
                elf = new ElfFile(ms);
            }

            var body = config.Body != (MaskRomId)(-1) ? config.Body : elf.GetBody();
            var wordMode = (elf.ElfHeader.Flags & EI_Flag.ROM_TWO_BYTE) == EI_Flag.ROM_TWO_BYTE;
            var lines = elf.LineNumber2?.LineList ?? new List<LineNumTableItem2>();

            var result = new List<IInputSection>();
            for (var i = 0; i < elf.SectionCount; i++)
            {
                if (elf.GetSectionAt(i) is TextSection text && (text.Header.Flags & SectionFlag.SHF_EXECINSTR) != 0)
                {
                    result.Add(new ElfInputSection(elf, text, body, wordMode, lines));
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// A code section of an ELF file. With a line-number table, the addresses it marks as
        /// instructions are decoded and the others shown as data; without one, all is code.
        /// </summary>
        private sealed class ElfInputSection : IInputSection
        {
            private readonly byte[] _data;
            private readonly MaskRomId _body;
            private readonly bool _wordMode;
            private readonly HashSet<int> _instructions = new HashSet<int>();
            private readonly HashSet<int> _userData = new HashSet<int>();
            private readonly SectionSymbolTable _symbols;

            public ElfInputSection(ElfFile elf, TextSection text, MaskRomId body, bool wordMode, List<LineNumTableItem2> lines)
            {
                _data = text.GetBytes();
                _body = body;
                _wordMode = wordMode;
                _symbols = new SectionSymbolTable(wordMode);
                foreach (var line in lines)
                {
                    (line.IsInstruction ? _instructions : _userData).Add(line.Address);
                }
                foreach (var symbol in elf.Symtab)
                {
                    if (symbol.Shndx == text.SectIndex && symbol.Name != 0)
                    {
                        _symbols.Add(symbol.Value, elf.Strtab[symbol.Name]);
                    }
                }
            }

            public MaskRomId GetIcBody() => _body;

            public bool IsWordMode() => _wordMode;

            public byte[] GetCodeData() => _data;

            public ISymbolTable GetSymbolTable() => _symbols;

            public InputSectionType GetSectionType() => InputSectionType.ElfFinal;

            public bool AddrIsInst(int addr) => _instructions.Count == 0 || _instructions.Contains(addr);

            public bool AddrIsUserData(int offset) => _userData.Contains(offset);
        }

        /// <summary>
        /// A ROM image with no structure; the debug information of the configuration, when given,
        /// tells instructions, data and labels apart.
        /// </summary>
        private sealed class RawInputSection : IInputSection
        {
            private readonly byte[] _data;
            private readonly DisaConfig _config;
            private readonly SectionSymbolTable _symbols;

            public RawInputSection(byte[] data, DisaConfig config)
            {
                _data = data;
                _config = config;
                _symbols = new SectionSymbolTable(IsWordMode());
                if (config.DebugInfo != null)
                {
                    for (var addr = 0; addr < data.Length; addr++)
                    {
                        if (config.DebugInfo.TryGetLabel(addr, out var label))
                        {
                            _symbols.Add(addr, label);
                        }
                    }
                }
            }

            public MaskRomId GetIcBody() => _config.Body;

            /// <summary>
            /// A raw image of a chip whose ROM words are wider than a byte is read by words.
            /// </summary>
            public bool IsWordMode() => (MaskRomManager.GetBody(_config.Body) as IMicronMaskRom)?.RomBusWidth > 8;

            public byte[] GetCodeData() => _data;

            public ISymbolTable GetSymbolTable() => _symbols;

            public InputSectionType GetSectionType() => InputSectionType.RawData;

            public bool AddrIsInst(int addr) => _config.DebugInfo == null || _config.DebugInfo.AddrIsInst(addr);

            public bool AddrIsUserData(int offset) => _config.DebugInfo != null && _config.DebugInfo.AddrIsUserData(offset);
        }

        /// <summary>
        /// The names at each byte offset of a section (the labels), and by value: the address
        /// that an operand holds, which counts words on a word ROM.
        /// </summary>
        private sealed class SectionSymbolTable : ISymbolTable
        {
            private readonly bool _wordMode;
            private readonly Dictionary<int, List<string>> _labels = new Dictionary<int, List<string>>();
            private readonly Dictionary<int, List<string>> _values = new Dictionary<int, List<string>>();

            public SectionSymbolTable(bool wordMode)
            {
                _wordMode = wordMode;
            }

            public void Add(int offset, string name)
            {
                if (string.IsNullOrEmpty(name))
                {
                    return;
                }
                AddTo(_labels, offset, name);
                AddTo(_values, _wordMode ? offset / 2 : offset, name);
            }

            public List<string> GetSymbolName(int value)
            {
                return _values.TryGetValue(value, out var list) ? list : new List<string>();
            }

            public bool TryGetLabel(int offset, out List<string> nameList)
            {
                return _labels.TryGetValue(offset, out nameList);
            }

            public bool TryGetSymbolName(int offset, out List<string> nameList)
            {
                return _values.TryGetValue(offset, out nameList);
            }

            private static void AddTo(Dictionary<int, List<string>> map, int key, string name)
            {
                if (!map.TryGetValue(key, out var list))
                {
                    map[key] = list = new List<string>();
                }
                list.Add(name);
            }
        }
    }
}
