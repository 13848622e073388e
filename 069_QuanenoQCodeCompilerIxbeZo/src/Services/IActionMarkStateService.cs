/*
 * Mark states of actions, which can be listed or fetched by name, with an existence check.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IActionMarkStateService
    {
        bool                 Exists(string name);
        IQCodeMarkState        Get(string name);
        IEnumerable<IQCodeMarkState> States { get; }
    }
}
