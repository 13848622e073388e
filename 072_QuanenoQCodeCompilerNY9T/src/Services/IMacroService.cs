/*
 * Declares name-keyed existence checks and retrieval of macros, plus enumeration of every macro
 * held by the service.
 */
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY9T.Services
{
    /// <summary>
    /// service for organzining macro info.
    /// </summary>
    interface IMacroService
    {
        bool Contains(string name);

        QCodeMacro GetMacro(string name);

        
        IEnumerable<QCodeMacro> Items { get; }
    }
}
