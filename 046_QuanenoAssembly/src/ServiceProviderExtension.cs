/*
 * Adds a generic GetService<T> that casts IServiceProvider's untyped result to T.
 */
using System;

namespace Quaneno.Assembly
{
    internal static class ServiceProviderExtension
    {
        public static T GetService<T>(this IServiceProvider provider)
        {
            return (T)provider.GetService(typeof(T));
        }
    }
}
