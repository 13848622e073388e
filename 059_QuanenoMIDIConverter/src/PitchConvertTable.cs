/*
 * Static lookup from semitone positions 0 to 11 to mapped values between 1 and 15, and to note
 * names. The mapping skips 0, 4, 8 and 12, so GetSourcePitch returns -1 for those values and
 * FreqTable's FieldNames shows blanks there. GetPitchOctaveText combines a note name with an
 * octave number.
 */
using System.Collections.Generic;

namespace Quaneno.MIDIConverter
{
    /// <summary>
    /// 音名转换表
    /// </summary>
    public static class PitchConvertTable
    {
        /// <summary>
        /// Semitones 0 to 11 map to 1 to 15 with every multiple of four left out, giving three
        /// semitones per block of four values.
        /// </summary>
        private static Dictionary<int, int> pitchTable;
        private static Dictionary<int, string> pitchTextTable;
        /// <summary>
        /// 8 is one of the values pitchTable never produces, so GetSourcePitch(8) returns -1.
        /// </summary>
        public const int PERCUSSIONINDEX = 8;
        static PitchConvertTable()
        {
            pitchTable = new Dictionary<int, int>();
            pitchTextTable = new Dictionary<int, string>();

            pitchTable[0] = 1;
            pitchTable[1] = 2;
            pitchTable[2] = 3;
            pitchTable[3] = 5;
            pitchTable[4] = 6;
            pitchTable[5] = 7;
            pitchTable[6] = 9;
            pitchTable[7] = 10;
            pitchTable[8] = 11;
            pitchTable[9] = 13;
            pitchTable[10] = 14;
            pitchTable[11] = 15;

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

        /// <summary>
        /// 表项数
        /// </summary>
        public static int Count
        {
            get
            {
                return pitchTable.Count;
            }
        }

        /// <summary>
        /// 源音程
        /// </summary>
        /// <param name="mappingPitch">目的音程</param>
        /// <returns>源音程</returns>
        public static int GetSourcePitch(int mappingPitch)
        {
            // Reduces the input modulo 16 before the scan. For example, 21 gives 5, which is
            // semitone 3, while inputs such as 4 or 20 find no key and return -1.
            foreach (int key in pitchTable.Keys)
            {
                if (pitchTable[key] == (mappingPitch % 16))
                {
                    return key;
                }
            }
            return -1;
        }

        /// <summary>
        /// 目的音程
        /// </summary>
        /// <param name="sourcePitch">源音程</param>
        public static int GetMappingPitch(int sourcePitch)
        {
            // Only the semitone within the octave matters: 61 gives 61 % 12 = 1, which maps to 2.
            return pitchTable[sourcePitch % 12];
        }

        public static int GetSFXPitch()
        {
            return PERCUSSIONINDEX;
        }

        /// <summary>
        /// 音名
        /// </summary>
        /// <param name="sourcePitch">源音程</param>
        public static string GetPitchOctaveText(int sourcePitch)
        {
            // Combined with the octave rule below, 60 gives "C4" and 61 gives "Db4".
            return string.Format("{0}{1}", GetPitchText(sourcePitch), GetOctave(sourcePitch));
        }

        public static string GetPitchText(int sourcePitch)
        {
            return pitchTextTable[sourcePitch % 12];
        }

        public static int GetOctave(int sourcePitch)
        {
            // Integer division with an offset of one, so pitches 0 to 11 are octave -1 and 60 is
            // octave 4.
            return sourcePitch / 12 - 1;
        }
    }
}
