/*
 * Named assembler symbol with a defined flag and the location where it was defined, evaluated as a
 * number or as a string.
 */
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.Addresses;

namespace Quaneno.Assembly.Asm.Symbols
{
    internal interface ISymbol
    {
        string Name { get; set; }

        bool IsDefined { get; set; }

        ISrcLoc DefineLocation { get; }

        EvalResult Evaluate();

        EvalResult EvalString();
    }
}
