/*
 * Enumerates melody mark states and has a reference count call by name that takes a service
 * provider.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IMelodyMarkStateService
    {
        IEnumerable<IQCodeMarkState> States { get; }
        void AddRefCount( string name,System.IServiceProvider provider);
    }
}
