/*
 * Collects INyasmCode routines, each added under a label, and enumerates the collected codes.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IExtraCodegenRoutineCollector
    {
        void Add(string label, INyasmCode code);

        IEnumerable<INyasmCode> Codes { get; }
    }
}
