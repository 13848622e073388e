using System;
using System.Collections.Generic;
using Quaneno.Assembly.Linker.Core.Relocs;
using Quaneno.Assembly.Linker.Core.Symbols;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Sections;

namespace Quaneno.Assembly.Linker.Core.ObjData
{
    internal sealed partial class ObjFile
    {
        /// <summary>
        /// Gives each section that has a relocation section (its Header.Info names the patched
        /// section) a relocator over that relocation section and the expression table.
        /// </summary>
        private void GetRelSection()
        {
            var tables = _elfObj.GetSectionByType(ElfSectionType.NyRelExpr);
            var exprTable = tables.Length > 0 ? (ExprTable)tables[0] : null;
            for (var i = 0; i < _elfObj.SectionCount; i++)
            {
                if (_elfObj.GetSectionAt(i) is NyRelSection relSection && relSection.Header.Info != 0)
                {
                    _relsecMap[relSection.Header.Info] = new NyRelRelocator(this, relSection, exprTable);
                }
            }
        }

        /// <summary>
        /// Patches a section's bytes once its ROM address is known. Each relocation entry gives an
        /// expression (already masked and shifted into place by the assembler), the byte offset of
        /// the instruction field and the relocation type, which tells the word width (8, 10, 12
        /// or 14 bits) and how many words the field spans. Symbol values are ROM byte addresses,
        /// taken as word addresses on word ROMs.
        /// </summary>
        private sealed class NyRelRelocator : IRelocator, IRelocEvaluator
        {
            private readonly ObjFile _obj;
            private readonly ExprTable _exprTable;
            private readonly SymbolFinder _finder;

            public NyRelRelocator(ObjFile obj, NyRelSection section, ExprTable exprTable)
            {
                _obj = obj;
                Section = section;
                _exprTable = exprTable;
                _finder = new SymbolFinder(obj);
            }

            public NyRelSection Section { get; }

            public byte[] Relocation(byte[] data, int sectionOffset, IDisaICode disa)
            {
                var result = (byte[])data.Clone();
                if (_exprTable == null)
                {
                    return result;
                }

                var validator = RelocValidatorFactory.Create(_obj._context);
                foreach (var entry in Section)
                {
                    var relItem = new RelItem(entry.InfoExprOffset, entry.Offset, entry.InfoType);
                    var wordWidth = entry.InfoType.GetWordWidth();
                    var words = entry.InfoType.GetRelocLen();

                    _finder.Clear();
                    var value = EvaluateIntWithoutMask(relItem, _obj._romWidth);
                    if (entry.InfoType.GetRelocType() == Chips.RelocType.Relative)
                    {
                        // The displacement counts from the end of the field.
                        value -= sectionOffset + entry.Offset + words;
                        if (value < -(1 << (wordWidth - 1)) || value >= 1 << (wordWidth - 1))
                        {
                            throw new LinkerException(MessageCode.E11107);
                        }
                    }

                    var origValue = ReadWord(result, entry.Offset, wordWidth);
                    Patch(result, entry.Offset, value, wordWidth, words);
                    var newValue = ReadWord(result, entry.Offset, wordWidth);

                    if (disa != null)
                    {
                        disa.AddRel(entry.Offset, origValue, newValue, relItem, this);
                    }
                    validator.Check(sectionOffset, result, entry.Offset, newValue, _finder.FirstSymbolName);
                }
                return result;
            }

            /// <summary>
            /// Banksel instructions keep their form; the bank selection is optimized after the
            /// link (NY8PostLinkOptimize).
            /// </summary>
            public byte[] ReduceBanksel(byte[] data, ISection section)
            {
                return data;
            }

            public int EvaluateInt(RelItem relocItem, RomWidth romWidth)
            {
                var bits = relocItem.InfoType.GetWordWidth() * relocItem.InfoType.GetRelocLen();
                var value = EvaluateIntWithoutMask(relocItem, romWidth);
                return bits >= 32 ? value : value & ((1 << bits) - 1);
            }

            public int EvaluateIntWithoutMask(RelItem relocItem, RomWidth romWidth)
            {
                _finder.RomWidth = romWidth;
                return _exprTable.GetExprByOffset(relocItem.InfoExprOffset).Evaluate(_finder);
            }

            /// <summary>
            /// ORs the value into the field. A byte ROM (8-bit words) holds a multi-byte field low
            /// byte first; a word ROM holds 16-bit words low byte first, the most significant word
            /// first, as the assembler encodes them.
            /// </summary>
            private static void Patch(byte[] data, int offset, int value, int wordWidth, int words)
            {
                var mask = (1 << wordWidth) - 1;
                for (var i = 0; i < words; i++)
                {
                    if (wordWidth == 8)
                    {
                        if (offset + i < data.Length)
                        {
                            data[offset + i] |= (byte)((value >> (8 * i)) & 0xFF);
                        }
                        continue;
                    }

                    var pos = offset + 2 * i;
                    if (pos + 1 >= data.Length)
                    {
                        break;
                    }
                    var part = (value >> ((words - 1 - i) * wordWidth)) & mask;
                    var word = (data[pos] | (data[pos + 1] << 8)) | part;
                    data[pos] = (byte)word;
                    data[pos + 1] = (byte)(word >> 8);
                }
            }

            private static int ReadWord(byte[] data, int offset, int wordWidth)
            {
                if (wordWidth == 8)
                {
                    return offset < data.Length ? data[offset] : 0;
                }
                return offset + 1 < data.Length ? data[offset] | (data[offset + 1] << 8) : 0;
            }
        }

        /// <summary>
        /// Gives the values of the symbols that relocation expressions name: the object's own
        /// symbols, or the global symbol of that name for an undefined one.
        /// </summary>
        private sealed class SymbolFinder : IExprSymbolFinder
        {
            private readonly ObjFile _obj;

            public SymbolFinder(ObjFile obj)
            {
                _obj = obj;
            }

            public RomWidth RomWidth { get; set; }

            /// <summary>
            /// The first symbol named by the expression evaluated last, for the validation
            /// messages.
            /// </summary>
            public string FirstSymbolName { get; private set; }

            public void Clear()
            {
                FirstSymbolName = null;
            }

            public int GetSymbolValue(int symIndex)
            {
                var symbol = Resolve(symIndex);
                var value = symbol.GetValue();
                return RomWidth == RomWidth.TwoByte && !(symbol is AbsSymbol) ? value >> 1 : value;
            }

            public string GetSymbolName(int symIndex)
            {
                return _obj._localSymbol.GetSymbolByIndex(symIndex).Name;
            }

            private ISymbol Resolve(int symIndex)
            {
                var symbol = _obj._localSymbol.GetSymbolByIndex(symIndex);
                if (FirstSymbolName == null)
                {
                    FirstSymbolName = symbol.Name;
                }
                if (symbol is UndefineSymbol)
                {
                    symbol = _obj._context.GlobalSymbol.GetSymbolByName(symbol.Name);
                }
                if (symbol == null || symbol is UndefineSymbol || !symbol.CanUse())
                {
                    throw new LinkerException(MessageCode.E13010, symbol?.Name ?? symIndex.ToString());
                }
                return symbol;
            }
        }
    }
}
