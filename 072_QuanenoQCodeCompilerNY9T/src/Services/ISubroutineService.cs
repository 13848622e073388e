/*
 * Declares existence checks, retrieval by name and enumeration of all subroutines.
 */
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY9T.Services
{
    interface ISubroutineService
    {
        bool Contains(string name);

        QCodeSubroutine GetSubroutine(string name);

        IEnumerable<QCodeSubroutine> Items { get; }

    }
}
