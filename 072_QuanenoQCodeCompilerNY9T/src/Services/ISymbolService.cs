/*
 * Declares retrieval of symbols by name and an existence check.
 */
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.Services
{
    interface ISymbolService
    {
        NY9TQCodeSymbol GetSymbol(string name);

        bool Exists(string name);
    }
}
