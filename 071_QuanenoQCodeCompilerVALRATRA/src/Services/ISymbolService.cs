/*
 * Tests whether a symbol name exists and returns the QCodeSymbol for it.
 */
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface ISymbolService
    {
        bool Exists( string name );
        QCodeSymbol GetSymbol( string name );
    }
}
