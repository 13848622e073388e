/*
 * Fills a MapResult object with the link layout instead of printing text: named segments with run
 * offset and size, one module per object file with its laid-out sections, and usable symbols.
 * Error lists, the call graph and Save are ignored.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core.MapFile
{
    internal class MapResultPrinter : DecoratorMapPrinter
    {
        private readonly Quaneno.Assembly.Linker.MemMap.MapResult _result;

        public MapResultPrinter(Quaneno.Assembly.Linker.MemMap.MapResult result, IMapPrinter printer)
            : base(printer)
        {
            this._result = result;
        }

        public MapResultPrinter(Quaneno.Assembly.Linker.MemMap.MapResult result)
            : base(null)
        {
            this._result = result;
        }

        protected override void ListErrorImp(System.Collections.Generic.IList<LinkerMessage> msgs)
        {
            // nop
        }

        protected override void MemoryListImp(IEnumerable<IMemory> mems)
        {
            foreach (var mem in mems)
            {
                foreach (var seg in mem.Segments)
                {
                    if (!string.IsNullOrEmpty(seg.Name))
                    {
                        // Offset and size are passed as the segment reports them, without the
                        // division by word base that StreamMapPrinter applies.
                        _result.AddSegment(seg.Name, seg.OffsetOfRunRom, seg.GetSize());
                    }
                }
            }
        }

        protected override void ModuleListImp(IEnumerable<IObjFile> objs)
        {
            foreach (var obj in objs)
            {
                var module = new Quaneno.Assembly.Linker.MemMap.Module(obj.Name);
                foreach (var section in obj.GetAllSection())
                {
                    // Sections that were never laid out are left out, but every object file still
                    // gets a module, even an empty one.
                    if (section.IsLayouted)
                    {
                        module.AddSections(section.Name, section.OffsetOfRom, section.GetSize(), section.GetAlignment());
                    }
                }
                _result.AddModule(module);
            }
        }

        protected override void NY8CallGraphImp(NY8CallGraph callGraph)
        {
            // nop
        }

        protected override void SaveImp()
        {
            // nop
        }

        protected override void SymbolListImp(System.Collections.Generic.IEnumerable<ISymbol> symbols)
        {
            // SortedList orders symbols by name and throws ArgumentException on a duplicate name;
            // symbols that cannot be used are then skipped.
            var sortedSymbols = new SortedList<string, ISymbol>();
            foreach (var symbol in symbols)
            {
                sortedSymbols.Add(symbol.Name, symbol);
            }

            foreach (var pair in sortedSymbols)
            {
                if (!pair.Value.CanUse())
                {
                    continue;
                }

                _result.AddSymbol(pair.Value.Name, pair.Value.GetValue());
            }
        }
    }
}
