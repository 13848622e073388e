/*
 * Chains map printers so that each output step runs first on the wrapped printer, if there is one,
 * and then on this printer's own implementation, which a subclass supplies through the protected
 * Imp methods. A null inner printer ends the chain. Sequence arguments are turned into a list
 * once, and that same list is handed down the chain. Every printer therefore sees the same items,
 * and a lazy query is not run again for each printer.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Assembly.Linker.Core.MapFile
{
	internal abstract class DecoratorMapPrinter : IMapPrinter
	{
		private readonly IMapPrinter _printer;

		protected DecoratorMapPrinter(IMapPrinter printer)
		{
			this._printer = printer;
		}

		public void ListError(IList<LinkerMessage> msgs)
		{
			if (_printer != null) _printer.ListError(msgs);
			this.ListErrorImp(msgs);
		}

		protected abstract void ListErrorImp(IList<LinkerMessage> msgs);

		public void MemoryList(IEnumerable<IMemory> mems)
		{
			// A caller's list is reused as it is; any other sequence is copied once with ToList.
			IList<IMemory> list = mems as IList<IMemory> ?? mems.ToList();
			if (_printer != null) _printer.MemoryList(list);
			this.MemoryListImp(list);
		}

		protected abstract void MemoryListImp(IEnumerable<IMemory> mems);

		public void ModuleList(IEnumerable<IObjFile> objs)
		{
			IList<IObjFile> list = objs as IList<IObjFile> ?? objs.ToList();
			if (_printer != null) _printer.ModuleList(list);
			this.ModuleListImp(list);
		}

		protected abstract void ModuleListImp(IEnumerable<IObjFile> objs);

		public void NY8CallGraph(NY8CallGraph callGraph)
		{
			if (_printer != null) _printer.NY8CallGraph(callGraph);
			this.NY8CallGraphImp(callGraph);
		}

		protected abstract void NY8CallGraphImp(NY8CallGraph callGraph);

		public void Save()
		{
			if (_printer != null) _printer.Save();
			this.SaveImp();
		}

		protected abstract void SaveImp();

		public void SymbolList(IEnumerable<ISymbol> symbols)
		{
			IList<ISymbol> list = symbols as IList<ISymbol> ?? symbols.ToList();
			if (_printer != null) _printer.SymbolList(list);
			this.SymbolListImp(list);
		}

		protected abstract void SymbolListImp(IEnumerable<ISymbol> symbols);
	}
}
