/*
 * Accumulates extra NYASM code routines through Add and exposes all of them through Codes.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IExtraCodegenRoutineCollector {
        void Add(INyasmCode code);
        IEnumerable<INyasmCode> Codes { get; }
    }
}
