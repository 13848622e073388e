namespace Quaneno.Audio.Encode.RiffWave
{
    /// <summary>
    /// <see cref="WaveFormat"/> format tag
    /// </summary>
    public enum WaveFormatTag : int
    {
        /// <summary>
        /// No format
        /// </summary>
        None = 0,

        /// <summary>
        /// LPCM
        /// </summary>
        Pcm = 1,

        /// <summary>
        /// IEEE single-precision floating-point
        /// </summary>
        Float = 3,
    }
}
