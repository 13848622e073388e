/*
 * Looks up melody mark states by name, with an existence test and an enumeration of all states.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IMelodyMarkStateService
    {
        bool Exists(string name);
        IQCodeMarkState Get(string name);

        IEnumerable<IQCodeMarkState> States { get; }
    }
}
