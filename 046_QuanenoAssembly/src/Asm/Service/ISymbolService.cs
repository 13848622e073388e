/*
 * Symbol access with a settable pass number; lookups need a service provider and report success as
 * a boolean with an out symbol.
 */
namespace Quaneno.Assembly.Asm.Service
{
    using System;
    using Quaneno.Core;
    using States;

    internal interface ISymbolService
    {
        int Pass { get; set; }

        bool TryLookupSymbol(IServiceProvider provider, string name, out ISymbol resultSym);

        void AddSymbol(ISrcLoc srcLoc, ISymbol symbol);
    }
}
