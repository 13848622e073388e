/*
 * Name-keyed lookup of QCodeMacro definitions, with Exists, Get and the full Macros sequence.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Model.Paths;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IMacroService {
        bool Exists(string name);
        QCodeMacro Get(string name);
        IEnumerable<QCodeMacro> Macros { get; }
    }
}
