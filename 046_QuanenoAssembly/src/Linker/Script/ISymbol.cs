/*
 * Linker script symbol with its value, address size and binding kind.
 */
namespace Quaneno.Assembly.Linker.Script
{
    internal interface ISymbol
    {
        string Name { get; }

        AddrSize AddrSize { get; }

        SymType Type { get; }

        int Value { get; }
    }
}
