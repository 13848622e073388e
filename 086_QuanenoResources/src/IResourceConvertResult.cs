/*
 * Outcome of one conversion, which CachedResourceConverter stores and returns again on cache hits.
 */
#region

using System.Collections.Generic;

#endregion

namespace Quaneno.Resources
{
    public interface IResourceConvertResult
    {
        IEnumerable<string> ErrorMessages { get; }

        bool Success { get; }

        bool OutputExists();
    }
}
