/*
 * Read-side access to macros: a name test, a lookup by name, and enumeration of every macro.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IMacroResolver
    {
        bool Contains( string name );
        QCodeMacro GetMacro( string name );
        IEnumerable<QCodeMacro> Macros { get; }
    }
}
