/*
 * Tests input states by name, enumerates them, and has a reference count call that also takes a
 * service provider.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IInputStateService
    {
        void AddRefCount(string name, System.IServiceProvider provider);
        bool Contains(string name);
        IEnumerable<IQCodeInputState> States { get; }
    }

}
