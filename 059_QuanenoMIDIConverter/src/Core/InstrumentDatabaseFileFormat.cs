using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb3;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// The instrument database as the conversion uses it: melodic and percussion patches with their
    /// sub-patches, and the envelope files.
    /// </summary>
    internal class InstrumentDatabaseFileFormat
    {
        internal Instruments InstrumentPatches { get; } = new Instruments();

        internal Instruments PercussionPatches { get; } = new Instruments();

        internal List<EvFile> EnvFiles { get; } = new List<EvFile>();
    }
}
