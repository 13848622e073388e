namespace Quaneno.Audio.SoundFont
{
    /// <summary>
    /// Envelope source type
    /// </summary>
    public enum SourceTypeEnum : int
    {
        /// <summary>
        /// The implicit values run from Linear = 0 to Switch = 3.
        /// </summary>
        Linear,
        Concave,
        Convex,
        Switch,
    }
}
