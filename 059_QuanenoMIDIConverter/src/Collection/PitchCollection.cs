/*
 * Maps a semitone index from 0 (C) to 11 (B) onto a pair of an integer and a note name.
 */
using System.Collections.Generic;
using Quaneno.Audio.Midi;
using Quaneno.Core;
using Quaneno.Audio.Idb2;
namespace Quaneno.MIDIConverter.Collection {
    /// <summary>
    /// The paired integers rise from 1 to 15 but skip 4, 8 and 12. Names use flats for Db, Eb and
    /// Bb and sharps for F# and G#. Reading a key outside 0 to 11 through the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    internal class PitchCollection : Dictionary<int, KeyValuePair<int, string>> {
        internal PitchCollection() {
            base[0] = new KeyValuePair<int,string>(1, "C");
            base[1] = new KeyValuePair<int, string>(2, "Db");
            base[2] = new KeyValuePair<int, string>(3, "D");
            base[3] = new KeyValuePair<int, string>(5, "Eb");
            base[4] = new KeyValuePair<int, string>(6, "E");
            base[5] = new KeyValuePair<int, string>(7, "F");
            base[6] = new KeyValuePair<int, string>(9, "F#");
            base[7] = new KeyValuePair<int, string>(10, "G");
            base[8] = new KeyValuePair<int, string>(11, "G#");
            base[9] = new KeyValuePair<int, string>(13, "A");
            base[10] = new KeyValuePair<int, string>(14, "Bb");
            base[11] = new KeyValuePair<int, string>(15, "B");          
        }
    }
}
