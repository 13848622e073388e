/*
 * Tells whether a symbol name is defined in one given ELF section of an object file. The name must
 * be found in the file's symbol table with that section index. A weak entry counts only while the
 * link's global symbol of that name is still weak, so it is not claimed when the global table
 * holds a non-weak symbol or none at all.
 */
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Sections;

namespace Quaneno.Assembly.Linker.Core.ObjData
{
    internal class SectionDefinedSymbolCollector : IDefinedSymbolCollector
    {
        private readonly int _sectionIdx;
        private readonly SymbolTable _symtab;
        private readonly LinkContext _context;

        public SectionDefinedSymbolCollector(int sectionIdx, SymbolTable symtab, LinkContext context)
        {
            _sectionIdx = sectionIdx;
            _symtab = symtab;
            _context = context;
        }

        public bool IsMySymbol(string name)
        {
            var entry = _symtab.Find(name);
            if (entry == null)
            {
                return false;
            }
            if (entry.Shndx != _sectionIdx)
            {
                return false;
            }
            if (entry.Bind == SymbolBind.Weak)
            {
                var symbol = _context.GlobalSymbol.GetSymbolByName(name);
                if (symbol == null || symbol.Type != SymbolType.Weak)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
