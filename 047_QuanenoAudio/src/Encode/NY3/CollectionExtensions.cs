using System.Collections.Generic;

namespace Quaneno.Audio.Encode.NY3
{
    /// <summary>
    /// Collection checks of the NY3 encoders.
    /// </summary>
    internal static class CollectionExtensions
    {
        /// <summary>
        /// True for a null or empty collection.
        /// </summary>
        internal static bool IsNullOrEmpty<T>(this ICollection<T> collection)
        {
            return collection == null || collection.Count == 0;
        }
    }
}
