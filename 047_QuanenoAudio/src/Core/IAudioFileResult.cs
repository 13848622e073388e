namespace Quaneno.Audio.Core
{
    /// <summary>
    /// The result of reading an audio file (AudioManager.Read).
    /// </summary>
    public interface IAudioFileResult
    {
        /// <summary>
        /// The source read; null when the file could not be read.
        /// </summary>
        IAudioSource AudioSource { get; }
    }
}
