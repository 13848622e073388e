/*
 * Declares name-keyed input state checks, reference counting with a provider, and integer state
 * ids.
 */
using System;

namespace Quaneno.QCode.Compiler.NY9T.Services
{
    interface IInputStateService
    {
        void AddRefCount(string name,IServiceProvider provider);

        bool Contains(string name);

        int GetStateId(string name);
    }
}
