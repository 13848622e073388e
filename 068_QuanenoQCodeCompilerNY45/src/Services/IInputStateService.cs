/*
 * Tracks input states by name, counting references through services, with a membership test and a
 * full listing.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Services
{
    interface IInputStateService
    {
        void AddRefCount(string name, System.IServiceProvider provider);
        bool Contains(string name);
        IEnumerable<IQCodeInputState> Items { get; }
    }
}
