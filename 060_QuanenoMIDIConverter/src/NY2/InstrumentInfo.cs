/*
 * Plain data holders filled from the instrument INI file. Melodic instruments carry a note range,
 * wave name and mode; drums carry a wave name and sample rate.
 */
using System;

namespace Quaneno.MIDIConverter.NY2
{
    class InstrumentInfo
    {
        public int Index { get; set; }
        public int NoteMin { get; set; }
        public int NoteMax { get; set; }
        public string WaveName { get; set; }
        public int Mode { get; set; }
    }

    class DrumInfo
    {
        public int Index { get; set; }
        public string WaveName { get; set; }
        public double SampleRate { get; set; }
    }
}
