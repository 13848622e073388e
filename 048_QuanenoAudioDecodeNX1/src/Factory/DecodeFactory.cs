/*
 * Maps a DecodeType to its IDecode by looking it up in a DecodeCollection, and returns null for
 * types the collection does not hold.
 */
namespace Quaneno.Audio.Decode.NX1.Factory {
    using Quaneno.Audio.Decode.NX1.Collection;
    using Quaneno.Audio.Decode.NX1.Core;

    /// <summary>
    /// DecodeFactory
    /// </summary>
    internal static class DecodeFactory {
        /// <summary>
        /// Each access builds a new DecodeCollection, so the check and the lookup in GetDecode run
        /// on separate instances.
        /// </summary>
        private static DecodeCollection DECODE {
            get {
                return new DecodeCollection();
            }
        }

        /// <summary>
        /// GetDecode
        /// </summary>
        /// <param name="type">type</param>
        /// <returns>IDecode</returns>
        internal static IDecode GetDecode(this DecodeType type) {
            if (!DECODE.ContainsKey(type)) {
                return null;
            }
            return DECODE[type];
        }
    }
}
