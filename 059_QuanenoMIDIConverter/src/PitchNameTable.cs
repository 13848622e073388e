/*
 * Turns a pitch number into a note name with its octave, such as C4, using a table of twelve names
 * filled once by the static constructor.
 */
using System.Collections.Generic;

namespace Quaneno.MIDIConverter {
    class PitchNameTable {
        #region Private Static Fields
        static Dictionary<int, string> pitchTextTable;
        #endregion Private Static Fields

        #region Static PitchNameTable()
        static PitchNameTable() {
            pitchTextTable = new Dictionary<int, string>();
            pitchTextTable[0] = "C";
            pitchTextTable[1] = "Db";
            pitchTextTable[2] = "D";
            pitchTextTable[3] = "Eb";
            pitchTextTable[4] = "E";
            pitchTextTable[5] = "F";
            pitchTextTable[6] = "F#";
            pitchTextTable[7] = "G";
            pitchTextTable[8] = "G#";
            pitchTextTable[9] = "A";
            pitchTextTable[10] = "Bb";
            pitchTextTable[11] = "B";
        }
        #endregion Static PitchNameTable()

        #region Public Static Methods
        public static string GetPitchName(int pitch) {
            // 60 gives C with octave 60 / 12 - 1 = 4, so C4, and 0 gives C-1. A negative pitch has
            // a negative remainder with no table entry, so the lookup throws KeyNotFoundException.
            return string.Format("{0}{1}", pitchTextTable[pitch % 12], pitch / 12 - 1);
        }
        #endregion Public Static Methods
    }
}
