/*
 * Looks up input states by name, with an existence test and an enumeration of all states.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IInputStateService
    {
        bool Exists(string name);
        IQCodeInputState Get(string name);

        IEnumerable<IQCodeInputState> States { get; }
    }
}
