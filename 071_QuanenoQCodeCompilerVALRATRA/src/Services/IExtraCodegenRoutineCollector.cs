/*
 * Add takes an INyasmCode routine and Codes enumerates the routines gathered for code generation.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IExtraCodegenRoutineCollector
    {
        void Add( INyasmCode code );
        IEnumerable<INyasmCode> Codes { get; }
    }
}
