/*
 * Declares name-keyed lookup of action mark states, reference counting that takes a service
 * provider, and enumeration of every state.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY9T.Services
{
    interface IActionMarkStateService
    {
        void AddRefCount(IServiceProvider provider,string name);

        bool Exists(string name);

        IQCodeMarkState Get(string name);

        IEnumerable<IQCodeMarkState> States { get; }
    }
}
