/*
 * Link script contents: lists of memory and symbol entries.
 */
namespace Quaneno.Assembly.Linker
{
    using System.Collections.Generic;

    internal interface ILinkScript
    {
        List<IScriptMemory> GetMemorys();

        List<IScriptSymbol> GetSymbols();
    }
}
