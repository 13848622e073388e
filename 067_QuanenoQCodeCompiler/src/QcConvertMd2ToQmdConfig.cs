/*
 * Carries everything IQcConvertMd2ToQmd.Convert needs: the source file name, the provider for
 * output streams, the target chip family and numeric conversion settings.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    public class QcConvertMd2ToQmdConfig
    {
        public string SourceFileName { get; set; }
        public Quaneno.Core.IOutputStreamProvider OutputStreamProvider { get; set; }
        public ChipFamily TargetFamily { get; set; }
        /// <summary>
        /// Held as an int, so fractional megahertz values cannot be expressed.
        /// </summary>
        public int SystemClockInMHz { get; set; }
        public int OutputSampleRate { get; set; }
        public int MidiChannel { get; set; }
        public string ExternalIdb3FileName { get; set; }
    }
}
