namespace Quaneno.Audio.Encode.NY6
{
    /// <summary>
    /// Upper bound on the Q-IO count for NY6, which is larger than NY4's limit of 8.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Number of Q-IO available
        /// </summary>
        internal const byte MaxQio = 24;
    }
}
