/*
 * Enumerates QCodeAsm entries and finds one by name, with Contains available to test first.
 */
using System.Collections.Generic;

using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Services
{
    interface IAsmService : IEnumerable<QCodeAsm>
    {
        bool Contains(string name);
        QCodeAsm GetAsm(string name);
    }
}
