/*
 * Finds macros by name, with Contains to test first and Items to enumerate them.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Services
{
    interface IMacroService
    {
        bool Contains(string name);
        QCodeMacro GetMacro(string name);

        IEnumerable<QCodeMacro> Items { get; }
    }
}
