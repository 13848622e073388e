/*
 * Typed GetService extension; the result is cast to T, so a service of another type throws
 * InvalidCastException.
 */
using System;

namespace Quaneno.QFan.Converter.Services
{
    internal static class ServiceProviderHelper
    {
        public static T GetService<T>(this IServiceProvider provider)
        {
            return (T)provider.GetService(typeof(T));
        }
    }
}
