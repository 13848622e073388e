#region using
#endregion

namespace Quaneno.Audio.Encode.NY4
{
    /// <summary>
    /// Upper bound on the Q-IO count for NY4; NY6 has its own limit of 24, so the two are not
    /// interchangeable.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Number of Q-IO available
        /// </summary>
        internal const byte MaxQio = 8;
    }
}
