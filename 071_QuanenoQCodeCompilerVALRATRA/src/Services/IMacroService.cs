/*
 * Holds QCodeMacro objects: Add stores one, Get fetches one by name, and Items enumerates them.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IMacroService
    {
        IEnumerable<QCodeMacro> Items { get; }
        void Add(QCodeMacro macro);
        QCodeMacro Get(string name);
    }
}
