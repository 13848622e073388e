/*
 * Looks up symbols by index in the bin-file generator's InternalFile symbol table at call time, so
 * each lookup sees that file's current symbols.
 */
using Quaneno.Assembly.Asm;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Service.details
{
    internal class ElfFileService : IElfFileService
    {
        readonly IBinFileGenerator _bin_gen;

        public ElfFileService(IBinFileGenerator bin_gen)
        {
            _bin_gen = bin_gen;
        }

        public SymbolEntry GetSymbolByIndex(int index)
        {
            return _bin_gen.InternalFile.Symtab[index];
        }
    }

}
