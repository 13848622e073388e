/*
 * Turns a numeric pitch into a note name with an octave suffix, using a twelve-entry table that
 * the static constructor fills once.
 */
using System.Collections.Generic;

namespace Quaneno.Md2FileConverter.Conversions {
	class PitchNameTable {
		private static Dictionary<int, string> pitchTextTable;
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

		public static string GetPitchName(int pitch) {
			// For example, 61 gives 61 % 12 = 1 ("Db") and 61 / 12 - 1 = 4, so the result is
			// "Db4". A pitch of 0 gives "C-1". A negative pitch leaves a negative remainder, which
			// is not a key, so the lookup throws.
			return string.Format("{0}{1}", pitchTextTable[pitch % 12], (pitch / 12) - 1);
		}
	}
}
