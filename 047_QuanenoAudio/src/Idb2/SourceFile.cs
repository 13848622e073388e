/*
 * Base description of an audio source with file name, length and sample rate. FilePathAfterExtract
 * is excluded from XML serialization.
 */
using System.Xml.Serialization;

//Audio  Source
namespace Quaneno.Audio.Idb2
{
    internal abstract class SourceFile
    {
        [XmlIgnore] internal string FilePathAfterExtract { get; set; }

        internal string FileName { get; set; }
        internal int Length { get; set; }
        internal int SampleRate { get; set; }
    }
}
