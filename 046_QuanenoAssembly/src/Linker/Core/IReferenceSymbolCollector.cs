/*
 * Lists the names of referenced global and local symbols.
 */
namespace Quaneno.Assembly.Linker.Core
{
    using System.Collections.Generic;
    internal interface IReferenceSymbolCollector
    {
        IList<string> GetReferencedGlobalSymbol();

        IList<string> GetReferencedLocalSymbol();
    }
}
