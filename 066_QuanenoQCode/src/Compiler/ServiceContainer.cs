/*
 * Caches service instances by type and asks the wrapped provider only on the first request for a
 * type, remembering whatever it returns.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler
{
    internal class ServiceContainer : IServiceContainer
    {
        private readonly IServiceProvider service_creator;
        private Dictionary<Type, object> serviceMap = new Dictionary<Type, object>();

        public ServiceContainer(IServiceProvider service_creator)
        {
            this.service_creator = service_creator;
        }

        public object GetService(Type serviceType)
        {
            object ret;
            if(serviceMap.TryGetValue(serviceType, out ret))
            {
                return ret;
            }

            // Without a provider, types that were never Set return null and nothing is cached.
            if(service_creator == null)
            {
                return null;
            }

            ret = service_creator.GetService(serviceType);
            // A null answer is cached too, so the provider is not asked again for that type.
            serviceMap[serviceType] = ret;
            return ret;
        }

        public void Set(Type serviceType, object instance)
        {
            // Replaces any instance cached earlier, whether it came from Set or from the provider.
            serviceMap[serviceType] = instance;
        }
    }
}
