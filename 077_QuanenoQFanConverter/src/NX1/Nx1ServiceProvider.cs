/*
 * Resolves services for the converter. Types registered through SetService return their stored
 * instance, three service interfaces fall back to a new default instance on each request, and any
 * other type throws ArgumentException.
 */
using Quaneno.QFan.Converter.Services;
using Quaneno.QFan.Converter.Services.impl;
using System.Collections.Generic;

namespace Quaneno.QFan.Converter.NX1
{
    class Nx1ServiceProvider : System.IServiceProvider
    {
        private Dictionary<System.Type, object> mapping = new Dictionary<System.Type, object>();

        public object GetService(System.Type serviceType)
        {
            // Registered entries take precedence over the built-in defaults below.
            if (mapping.ContainsKey(serviceType))
            {
                return mapping[serviceType];
            }
            if (serviceType == typeof(IResourceService))
            {
                return new ResourceService();
            }
            if (serviceType == typeof(ISpiInvoker))
            {
                return new SpiInvoker();
            }
            if (serviceType == typeof(IColorLedValueMapping))
            {
                return new NX1NullColorLedMapping();
            }
            throw new System.ArgumentException("unknown service type: " + serviceType.ToString());
        }

        public void SetService(System.Type type, object service)
        {
            // Dictionary.Add throws if the same type is registered twice.
            this.mapping.Add(type, service);
        }
    }
}
