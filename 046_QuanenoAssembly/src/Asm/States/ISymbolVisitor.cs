/*
 * Visitor contract: implementers receive symbols one at a time through Visit.
 */
namespace Quaneno.Assembly.Asm.States
{
    internal interface ISymbolVisitor
    {
        void Visit(ISymbol symbol);
    }
}
