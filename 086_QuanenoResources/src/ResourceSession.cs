/*
 * Cache of conversion entries keyed by source resource and config, with the map locked on every
 * access. Lookups build a probe entry from the pair. Entries are disposed when they are
 * invalidated, and also when the session is cleaned up or disposed.
 */
#region

using System;
using System.Collections.Generic;
using JetBrains.Annotations;

#endregion

namespace Quaneno.Resources
{
    public sealed class ResourceSession : IDisposable
    {
        /// <summary>
        /// Each entry is both key and value, so a probe that compares equal to a stored entry
        /// retrieves that stored entry and its result.
        /// </summary>
        private readonly Dictionary<Details.ConverterCachedObject, Details.ConverterCachedObject> map = new Dictionary<Details.ConverterCachedObject, Details.ConverterCachedObject>();

        public void Cleanup()
        {
            lock (map)
            {
                foreach (var resource in map)
                    resource.Value.Dispose();
                map.Clear();
            }
        }

        #region IDisposable Members

        /// <summary>
        ///   Cascade dispose all resources inside session
        /// </summary>
        public void Dispose()
        {
            // The session stays usable after Dispose; it is only emptied.
            Cleanup();
        }

        #endregion

        internal void Add([NotNull] Details.ConverterCachedObject resource)
        {
            lock (map)
            {
                // Dictionary.Add throws if an equal entry is already present.
                map.Add(resource, resource);
            }
        }

        internal void MarkInvalid([NotNull] Details.ConverterCachedObject resource)
        {
            lock (map)
            {
                map.Remove(resource);
                resource.Dispose();
            }
        }

        internal bool TryGetValue([NotNull] Resource resSource, [NotNull] ResourceConvertConfig config, out Details.ConverterCachedObject value)
        {
            var key = new Details.ConverterCachedObject(resSource, config);
            lock (map)
            {
                return map.TryGetValue(key, out value);
            }
        }
    }
}
