/*
 * Linker symbol with name, attribute flags, type, value and a usability check.
 */
using System;

namespace Quaneno.Assembly.Linker.Core
{
    internal interface ISymbol
    {
        SymbolAttr Attr { get; }

        string Name { get; }

        Boolean CanUse();

        int GetValue();

        SymbolType Type { get; }
    }
}
