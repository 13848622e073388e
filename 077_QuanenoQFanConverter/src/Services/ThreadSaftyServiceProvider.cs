/*
 * Wraps another IServiceProvider and runs each GetService call under one lock, so calls through
 * the same wrapper never overlap.
 */
using System;

namespace Quaneno.QFan.Converter.Services
{
    internal class ThreadSaftyServiceProvider : IServiceProvider
    {
        private IServiceProvider target;
        private object lockObj = new object();

        public ThreadSaftyServiceProvider(IServiceProvider provider)
        {
            target = provider;
        }

        public object GetService(Type serviceType)
        {
            lock (lockObj)
            {
                return target.GetService(serviceType);
            }
        }
    }
}
