/*
 * Holds action mark states, which can be enumerated, tested by name or fetched by name.
 */
using System.Collections.Generic;

using Quaneno.QCode.Compiler.NY45.Model.States;

namespace Quaneno.QCode.Compiler.NY45.Services
{
    interface IActionMarkService
    {
        IEnumerable<QCodeActionMarkState> States { get; }

        bool Contains(string name);
        QCodeActionMarkState GetState(string name);
    }
}
