/*
 * Wraps another IServiceProvider and keeps the first result for each service type, null included;
 * later requests for that type never reach the wrapped provider.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QFan.Converter.Services
{
    internal class CachedServiceProvider : IServiceProvider
    {
        private IServiceProvider target;
        private Dictionary<Type, object> mapping = new Dictionary<Type, object>();

        public CachedServiceProvider(IServiceProvider provider)
        {
            target = provider;
        }

        public object GetService(Type serviceType)
        {
            if (!mapping.ContainsKey(serviceType))
            {
                mapping.Add(serviceType, target.GetService(serviceType));
            }
            return mapping[serviceType];
        }
    }
}
