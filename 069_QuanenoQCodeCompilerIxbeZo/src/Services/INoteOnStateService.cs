/*
 * Looks up note-on states by name as QCodeMarkState, with an existence test and a full
 * enumeration.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface INoteOnStateService
    {
        bool Exists(string name);
        QCodeMarkState Get(string name);

        IEnumerable<QCodeMarkState> States { get; }
    }
}
