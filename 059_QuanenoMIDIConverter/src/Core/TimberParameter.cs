/*
 * A per-timbre record of source rate and pitch, factor and constant, loop bounds, note range,
 * envelope count and entry, source type, and PCM and ADPCM data pointers.
 */
namespace Quaneno.MIDIConverter.Core
{
    struct TimberParameter
    {
        public uint SourceSR;

        public float SourcePitch;

        public float Factor;

        public float Constant;

        public uint LoopStart;

        public uint LoopEnd;

        /// <summary>
        /// NoteMin and NoteMax are bytes, so each holds a value from 0 to 255.
        /// </summary>
        public byte NoteMin;

        public byte NoteMax;

        public byte EnvNum;

        public uint pEnvEntry;

        public byte SourceType;

        public uint pTimberDataPCM;

        public uint pTimberDataADPCM;
    };
}
