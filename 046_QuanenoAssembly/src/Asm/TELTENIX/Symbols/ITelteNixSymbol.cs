/*
 * TELTENIX symbol that can report whether it is a zero-page symbol.
 */
namespace Quaneno.Assembly.Asm.TELTENIX.Symbols
{
    internal interface ITelteNixSymbol : ISymbol
    {
        bool IsZeroPage();
    }
}
