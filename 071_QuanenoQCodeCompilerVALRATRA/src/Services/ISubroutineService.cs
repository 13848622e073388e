/*
 * Looks up subroutines by name, with a name test that goes with the lookup, and enumerates every
 * subroutine.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface ISubroutineService
    {
        bool Contains( string name );
        QCodeSubroutine GetSubroutine( string name );
        IEnumerable<QCodeSubroutine> Subroutines { get; }
    }
}
