/*
 * Records which address ranges of each section hold code and decides whether a jump target is
 * allowed. AddCodeSpan appends spans per section. IsAllowJmp evaluates the target with
 * MySymbolFinder and allows it when it uses a symbol from another section or does not land
 * strictly inside a recorded span. Offsets, sizes and symbol values are all halved for word-wide
 * ROM, so they are compared in the same units.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Asm.BinFile;
using Quaneno.Assembly.Service;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Service.details
{
    internal class CodeSpanService : ICodeSpanService
    {
        private struct CodeSection
        {
            public int SectionIndex;
            /// <summary>
            /// CodeSection is a struct, but Spans is a shared list, so adding to the copy returned
            /// by TryGetValue updates the stored section.
            /// </summary>
            public List<CodeSpan> Spans;
            public CodeSection(int index)
            {
                SectionIndex = index;
                Spans = new List<CodeSpan>();
            }
        }

        [System.Diagnostics.DebuggerDisplay("CodeSpan 0x{StartAddr}+{Size}")]
        private struct CodeSpan
        {
            public int StartAddr;
            public int Size;
            public CodeSpan(int start_addr, int size)
            {
                StartAddr = start_addr;
                Size = size;
            }
        }

        private MySymbolFinder sym_finder;
        private Dictionary<int, CodeSection> sections = new Dictionary<int, CodeSection>();
        private CodeSpanStartOnlyComparer codeSpanStartOnlyComparer = new CodeSpanStartOnlyComparer();

        private class CodeSpanStartOnlyComparer : IComparer<CodeSpan>
        {
            public int Compare(CodeSpan x, CodeSpan y)
            {
                return x.StartAddr.CompareTo(y.StartAddr);
            }
        }

        public void AddCodeSpan(int section_index, int offset, int size, WordLength rom_width)
        {
            if(rom_width == WordLength.Word)
            {
                offset /= 2;
                size /= 2;
            }

            CodeSection section;
            if(!sections.TryGetValue(section_index, out section))
            {
                section = new CodeSection(section_index);
                sections.Add(section_index, section);
            }
            // Spans are appended in call order, and the BinarySearch in IsAllowJmp relies on them
            // being sorted by StartAddr, so they must be added in ascending offset order.
            section.Spans.Add(new CodeSpan(offset, size));
        }

        public bool IsAllowJmp(System.IServiceProvider provider, int current_section_index, IExpr addr_expr, WordLength rom_width)
        {
            // The finder is created on the first call and kept along with that call's rom_width;
            // Clear does not reset it.
            if(sym_finder == null)
            {
                var elf = provider.GetService<IElfFileService>();
                sym_finder = new MySymbolFinder(elf, rom_width);
            }
            sym_finder.SetSelectSection(current_section_index);

            // Evaluating the expression sets UseOtherSectionSymbol as a side effect through
            // GetSymbolValue.
            int addr = addr_expr.Evaluate(sym_finder);
            if(sym_finder.UseOtherSectionSymbol)
            {
                return true;
            }

            CodeSection section;
            if(!sections.TryGetValue(current_section_index, out section))
            {
                return true;
            }

            CodeSpan span = new CodeSpan(addr, 1);
            // Searches by start address only. Example with one span (0x10, 8): target 0x10 is
            // found and allowed. 0x14 gives ~1, so index becomes 0, and since 0x10+8 > 0x14 it is
            // rejected. 0x18 sits at the span's end and is allowed.
            int index = section.Spans.BinarySearch(span, codeSpanStartOnlyComparer);
            if(index >= 0)
            {
                return true;
            }

            index = ~index - 1;
            if(index >= 0 && section.Spans[index].StartAddr + section.Spans[index].Size > addr)
            {
                return false;
            }

            return true;
        }

        public void Clear()
        {
            sections.Clear();
        }

        // ElfFileの変数はGCされないので一時的に上位に覚えさせることでGCしたタイミングで解放できる
        private class MySymbolFinder : IExprSymbolFinder
        {
            public bool UseOtherSectionSymbol;

            private WordLength rom_width;
            private IElfFileService _elf;
            private int _selected_section;

            public MySymbolFinder(IElfFileService elf, WordLength rom_width)
            {
                this.rom_width = rom_width;
                this._elf = elf;
            }

            public string GetSymbolName(int symIndex)
            {
                return "";
            }
            public int GetSymbolValue(int symIndex)
            {
                // Index -1 is treated like a symbol outside the selected section, so the jump is
                // allowed.
                if (symIndex == -1)
                {
                    UseOtherSectionSymbol = true;
                    return 0;
                }
                SymbolEntry entry = _elf.GetSymbolByIndex(symIndex);
                if(entry.Shndx != _selected_section)
                {
                    UseOtherSectionSymbol = true;
                }
                if(rom_width == WordLength.Word)
                {
                    return entry.Value / 2;
                }
                return entry.Value;
            }
            public void SetSelectSection(int selected_section)
            {
                _selected_section = selected_section;
                UseOtherSectionSymbol = false;
            }
        }
    }
}
