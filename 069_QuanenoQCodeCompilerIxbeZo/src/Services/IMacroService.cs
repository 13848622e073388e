/*
 * Looks up QCodeMacro definitions by name, tests whether a name exists, and enumerates all macros.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IMacroService
    {
        bool Exists(string name);
        QCodeMacro Get(string name);

        IEnumerable<QCodeMacro> Macros { get; }
    }
}
