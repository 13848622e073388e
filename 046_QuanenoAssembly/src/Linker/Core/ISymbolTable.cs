/*
 * Linker symbol table that adds symbols or sets one unconditionally, lists defined symbols, looks
 * up by index or name and tests names.
 */
namespace Quaneno.Assembly.Linker.Core
{
    internal interface ISymbolTable
    {
        void AddSymbol(ISymbol symbol);

        ISymbol[] GetDefinedSymbol();

        ISymbol GetSymbolByIndex(int index);

        ISymbol GetSymbolByName(string name);

        bool ContainsKey(string name);

        void SetSymbolUnconditional(ISymbol symbol);
    }
}
