/*
 * Looks up QCodeSymbol entries by name, tests whether a name exists, and enumerates all symbols.
 */
using Quaneno.QCode.Compiler.Model;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface ISymbolService
    {
        bool Exists(string name);
        QCodeSymbol Get(string name);

        IEnumerable<QCodeSymbol> Items { get; }
    }
}
