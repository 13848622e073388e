/*
 * Wraps another service container and routes every GetService and Set call through one private
 * lock, so a lookup followed by caching in the inner container cannot interleave with other calls.
 */
using System;

namespace Quaneno.QCode.Compiler
{
    class ThreadSafeServiceContainer : IServiceContainer
    {
        IServiceContainer target;
        object lockObj = new object();
        public ThreadSafeServiceContainer(IServiceContainer target)
        {
            this.target = target;
        }

        public object GetService(Type serviceType)
        {
            // The lock also covers any provider call the inner container makes on a cache miss.
            lock (lockObj)
            {
                return target.GetService(serviceType);
            }
        }

        public void Set(Type serviceType,object instance)
        {
            lock(lockObj)
            {
                target.Set(serviceType, instance);
            }
        }
    }
}
