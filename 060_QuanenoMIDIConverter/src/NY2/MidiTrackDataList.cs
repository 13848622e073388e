/*
 * Track event list plus raw Standard MIDI File chunk layouts: the MThd header and the MTrk track.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.NY2
{
    class MidiTrackDataList : List<IMidiEvent>
    {
    }

    struct S_MthdChunk
    {
        /// <summary>
        /// Four-character chunk tag; Length counts the bytes after the tag and length fields.
        /// </summary>
        public char[] ID;
        public UInt32 Length;
        public UInt16 Format;
        public UInt16 NumTracks;
        public UInt16 Division;
    }

    struct S_MtrkChunk
    {
        public char[] ID;
        public UInt32 Length;
        public byte[] Data;
    }
}
