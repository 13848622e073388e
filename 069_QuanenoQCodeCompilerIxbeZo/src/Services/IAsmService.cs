/*
 * Looks up QCodeAsm entries by name, tests a name with Exists, and enumerates all entries.
 */
using Quaneno.QCode.Compiler.Model;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IAsmService
    {
        bool Exists(string name);
        QCodeAsm Get(string name);

        IEnumerable<QCodeAsm> Items { get; }
    }
}
