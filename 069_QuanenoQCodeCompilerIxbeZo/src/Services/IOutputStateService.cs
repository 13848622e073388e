/*
 * Looks up output states by name, with an existence test and an enumeration of all states.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IOutputStateService
    {
        bool Exists(string name);
        IQCodeOutputState Get(string name);

        IEnumerable<IQCodeOutputState> States { get; }
    }
}
