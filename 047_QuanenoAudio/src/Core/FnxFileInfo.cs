using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Descriptor of the fnx filter file: one filter sentence per sample rate and the program text. FileFormatVersion keeps only Major and Minor of Version; Minor is the newest layout
    /// the info chunk reader knows.
    /// </summary>
    public class FnxFileInfo : IFileInfo
    {
        /// <summary>
        /// Major 1: the writer always stores the step records, step count, start address and
        /// length, which the info chunk reader reads only for a major above 0.
        /// </summary>
        internal readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(1, 0, 0, 0);

        public Quaneno.Core.Version FileFormatVersion { get; private set; } = new Quaneno.Core.Version(0, 0, 0, 0);

        /// <summary>
        /// Bytes after the known fields, kept so they are written back unchanged.
        /// </summary>
        internal byte[] ExtraData { get; set; } = new byte[0];

        public List<FnxFilterSentence> Sentences { get; } = new List<FnxFilterSentence>();

        public string ProgramDefine { get; set; } = string.Empty;

        public FnxFileInfo()
        {
            FileFormatVersion = new Quaneno.Core.Version(Version.Major, Version.Minor, 0, 0);
        }
    }
}
