namespace Quaneno.Audio.SoundFont
{
    /// <summary>
    /// Transform enum
    /// </summary>
    internal enum TransformEnum : int
    {
        /// <summary>
        /// Liner transform
        /// </summary>
        Linear = 0,
    }
}
