/*
 * Raw header and track chunk contents that MidiFile.Load fills from the file's big-endian fields
 * before any events are parsed.
 */
using System;

namespace Quaneno.MIDIConverter.NY2
{
    struct MthdChunk
    {
        public Char[] ID;
        public UInt32 Length;
        public UInt16 Format;
        public UInt16 NumTracks;
        public UInt16 Division;
    }

    struct MtrkChunk
    {
        public Char[] ID;
        public UInt32 Length;
        public Byte[] Data;
    }
}
