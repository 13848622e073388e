/*
 * Disassembler symbol lookups by value or offset, returning lists because one value can carry
 * several names.
 */
namespace Quaneno.Assembly.Disa
{
    using System.Collections.Generic;

    internal interface ISymbolTable
    {
        List<string> GetSymbolName(int value);

        bool TryGetLabel(int offset, out List<string> nameList);

        bool TryGetSymbolName(int offset, out List<string> nameList);
    }
}
