#region

using System;
using System.Threading;

#endregion

namespace Quaneno.Resources
{
    /// <summary>
    /// Used as half of a session key, so equality defines which conversions count as the same.
    /// </summary>
    public abstract class Resource
    {
        /// <summary>
        ///   Whether resource is up to date or can be cached
        /// </summary>
        public abstract bool IsUpToDate(IServiceProvider provider, CancellationToken cancel);

        /// <summary>
        /// Must agree with GetHashCode, or session lookups will miss.
        /// </summary>
        public abstract override bool Equals(object obj);

        public abstract override int GetHashCode();
    }
}
