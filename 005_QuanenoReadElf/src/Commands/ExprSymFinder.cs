/*
 * Resolves symbol indices found in expressions. Values come straight from the symbol table entry,
 * and names take a second lookup of the entry's Name in the string table. Both tables are taken
 * from the file once, at construction.
 */
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Sections;

namespace Quaneno.ReadElf.Commands
{
    internal class ExprSymFinder : IExprSymbolFinder
    {
        private readonly SymbolTable _symTable;
        private readonly StringTable _stringTable;

        public ExprSymFinder(ElfFile file)
        {
            _symTable = file.Symtab;
            _stringTable = file.Strtab;
        }

        #region IExprSymbolFinder Members

        public int GetSymbolValue(int symIndex)
        {
            return _symTable[symIndex].Value;
        }

        public string GetSymbolName(int symIndex)
        {
            // Name is a key into the string table, not the text itself, hence the two-step lookup.
            return _stringTable[_symTable[symIndex].Name];
        }

        #endregion
    }
}
