using System.Collections.Generic;

namespace Mp3Like.Data.ExportInfo
{
    /// <summary>
    /// Outcome of turning a project's audio files into the wave files a build takes.
    /// </summary>
    public class ExportAudioInfo
    {
        /// <summary>
        /// One message per audio file that could not be converted.
        /// </summary>
        public List<string> ErrorMessages { get; set; } = new List<string>();

        /// <summary>
        /// Path of each audio file mapped to the wave file made from it.
        /// </summary>
        public Dictionary<string, string> WaveFiles { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Temporary files to delete once the build is done.
        /// </summary>
        public List<string> Garbage { get; set; } = new List<string>();
    }
}
