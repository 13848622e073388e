/*
 * Maps service interfaces to instances for the conversion steps. Entries come from SetService;
 * IResourceService alone has a fallback that creates a new ResourceService on each call when it is
 * not registered. Any other unregistered type throws ArgumentException.
 */
using Quaneno.QFan.Converter.Services;
using Quaneno.QFan.Converter.Services.impl;
using System;
using System.Collections.Generic;

namespace Quaneno.QFan.Converter.IxbeZo
{
    class IxbeZoServiceProvider : IServiceProvider
    {
        Dictionary<Type, object> mapping = new Dictionary<Type, object>();

        public object GetService(Type serviceType)
        {
            if (mapping.ContainsKey(serviceType))
            {
                return mapping[serviceType];
            }
            if (serviceType == typeof(IResourceService))
            {
                return new ResourceService();
            }
            throw new ArgumentException("unknown service type: " + serviceType.ToString());
        }

        public void SetService(Type type, object service)
        {
            // Dictionary.Add throws if the type is already registered, so each service type can be
            // set only once per provider.
            this.mapping.Add(type, service);
        }
    }
}
