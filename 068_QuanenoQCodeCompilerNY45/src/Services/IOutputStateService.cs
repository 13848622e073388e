/*
 * Tracks output states by name, with reference counts, lookup, a membership test and a full
 * listing.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Services
{
    interface IOutputStateService
    {
        void AddRefCount(string name);
        bool Contains(string name);
        IQCodeOutputState GetOutputState(string name);
        IEnumerable<IQCodeOutputState> Items { get; }
    }
}
