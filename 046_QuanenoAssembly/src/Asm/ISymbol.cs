/*
 * A named symbol with a settable defined flag, its definition location, and evaluation as a number
 * or as a string.
 */
using System;
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm
{
    interface ISymbol
    {
        String Name { get; set; }
        Boolean IsDefined { get; set; }
        ISrcLoc DefineLocation { get; }
        EvalResult Evaluate();
        EvalResult EvalString();
    }
}
