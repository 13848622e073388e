/*
 * Service provider that can also register an instance for a service type.
 */
using System;

namespace Quaneno.QCode.Compiler
{
    public interface IServiceContainer : IServiceProvider
    {
        void Set(Type serviceType, object instance);
    }
}
