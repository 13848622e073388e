/*
 * Enumerates wave mark states through Items, tests a name, and has a reference count call that
 * takes a service provider.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IWaveMarkStateService
    {
        IEnumerable<IQCodeMarkState> Items { get; }
        void AddRefCount(string name, System.IServiceProvider provider);
        bool Contains(string name);
    }
}
