using System;
using System.Threading;

namespace Quaneno.QCode.Compiler.Resources
{
    /// <summary>
    /// A resource made from nothing, such as an empty project; it is always up to date.
    /// </summary>
    class NoFileResource : Quaneno.Resources.Resource
    {
        public override bool IsUpToDate(IServiceProvider provider, CancellationToken cancel)
        {
            return true;
        }

        public override bool Equals(object obj)
        {
            return obj is NoFileResource;
        }

        public override int GetHashCode()
        {
            return "NoFileResource".GetHashCode();
        }
    }
}
