/*
 * Keeps output states by name: a reference count call, a name test, a lookup by name, and
 * enumeration of every state.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IOutputStateService
    {
        void AddRefCount(string name);
        bool Contains(string name);
        IQCodeOutputState GetOutputState( string name );
        IEnumerable<IQCodeOutputState> States { get; }
    }
}
