/*
 * Holds Pio mark states: Any reports whether there are any, and a state is looked up by name
 * through Exists or TryGet.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IPioMarkService
    {
        bool Any();
        bool Exists(string name);
        IEnumerable<IQCodeMarkState> Items { get; }
        bool TryGet(string name, out IQCodeMarkState state);
    }
}
