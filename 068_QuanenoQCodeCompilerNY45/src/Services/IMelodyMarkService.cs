/*
 * Finds melody mark states by name and enumerates them.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Services
{
    interface IMelodyMarkService
    {
        bool Contains(string name);
        IQCodeMarkState GetMelodyMark(string name);

        IEnumerable<IQCodeMarkState> Items { get; }
    }
}
