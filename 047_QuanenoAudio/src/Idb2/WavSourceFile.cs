/*
 * WAV source description that adds loop start and end points and a base pitch to SourceFile.
 */
using System.Xml.Serialization;

namespace Quaneno.Audio.Idb2
{
    internal class WavSourceFile : SourceFile
    {
        internal bool HasLoop { get; set; }
        internal int LoopStartingPoint { get; set; }
        internal int LoopEndingPoint { get; set; }
        internal int BasePitch { get; set; }
    }
}
