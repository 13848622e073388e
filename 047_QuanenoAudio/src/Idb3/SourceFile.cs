using Quaneno.Audio.Idb2;

namespace Quaneno.Audio.Idb3
{
    /// <summary>
    /// A source wave file of the IDB3 package (SourceFiles/SourceFile element).
    /// </summary>
    public class SourceFile
    {
        public string Name { get; set; } = string.Empty;

        public int SampleRate { get; set; }

        /// <summary>
        /// Length of the wave data in bytes (16-bit samples).
        /// </summary>
        public int Length { get; set; }

        public string BasePitch { get; set; } = string.Empty;

        /// <summary>
        /// Loop in samples; null when the wave has no loop.
        /// </summary>
        public Range LoopRange { get; set; }
    }
}
