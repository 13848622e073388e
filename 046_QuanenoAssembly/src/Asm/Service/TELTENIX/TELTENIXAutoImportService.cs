/*
 * Collects names reported as undefined while AutoImport is on. AutoDefineSymbol later declares
 * each name still missing from the symbol service as a global extern label, in both the object
 * file and the symbol table. The set drops duplicate names, and AutoImport is checked at both
 * steps.
 */
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.ElfFormat;
using System.Collections.Generic;


namespace Quaneno.Assembly.Asm.Service.TELTENIX {
    class TELTENIXAutoImportService : INY8LAutoImportService {
        readonly IAssemblingContext context;
        HashSet<string> undefinedList = new HashSet<string>();

        public bool AutoImport { get; set; }

        public TELTENIXAutoImportService(IAssemblingContext context)
        {
            this.context = context;
        }

        public void AddUndefineSymbol(string name)
        {
            if (!AutoImport)
                return;

            undefinedList.Add(name);
        }
        public void AutoDefineSymbol()
        {
            if (!AutoImport)
                return;

            var symbolService = context.ServiceProvider.GetService<ISymbolService>();
            foreach(var name in undefinedList) {
                // Names that were defined after being collected are skipped here, so only symbols
                // still unresolved at this point become externs.
                if (!symbolService.TryLookupSymbol(context.ServiceProvider, name, out var symbol)) {
                    Define(name);
                }
            }


        }

        void Define(string name)
        {
            var symbolService = context.ServiceProvider.GetService<ISymbolService>();
            var symbol = new ExternLabel(NullSrcLoc.Instance, name);

            context.BinfileGenerator.AddSymbol(symbol.Name, SymbolBind.Global, ElfSymbolType.Unspecified);
 
            symbolService.AddSymbol(NullSrcLoc.Instance, symbol);
        }
    }
}
