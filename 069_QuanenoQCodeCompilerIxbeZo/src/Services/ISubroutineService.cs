/*
 * Looks up QCodeSubroutine entries by name, with an existence test, and enumerates all
 * subroutines.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface ISubroutineService
    {
        bool Exists(string name);
        QCodeSubroutine Get(string name);

        IEnumerable<QCodeSubroutine> Subroutines { get; }
    }
}
