/*
 * Static lookup tables that relate a pitch's position within a 12-step octave to a slot number in
 * a 16-slot layout and to a note name. Source pitches are reduced modulo 12 before lookup and slot
 * numbers modulo 16. GetMappingPitch and GetSourcePitch are inverses on the twelve mapped slots.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Md2FileConverter.Outputter;
using Quaneno.Md2FileConverter.Utils;
using Quaneno.QFile;

namespace Quaneno.Md2FileConverter
{
    public static class PitchConvertTable
    {
        static Dictionary<int, int> pitchTable;
        static Dictionary<int, string> pitchTextTable;

        static public int Count
        {
            get { return 16; }
        }
        static PitchConvertTable()
        {
            pitchTable = new Dictionary<int, int>();
            pitchTextTable = new Dictionary<int, string>();
            // The twelve classes fill slots 1 to 15 in runs of three, leaving 0, 4, 8 and 12
            // unassigned.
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

            // Pitch Text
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
        /// looking up for pitch in mapping using specified source pitch
        /// </summary>
        public static int GetMappingPitch(int sourcePitch)
        {
            // A negative sourcePitch leaves a negative remainder, which has no key, so the indexer
            // throws KeyNotFoundException; for example, 14 maps to class 2 and then to slot 3.
            return pitchTable[sourcePitch % 12];
        }
        /// <summary>
        /// looking up for pitch in source using specified mapping pitch
        /// </summary>
        public static int GetSourcePitch(int mappingPitch)
        {
            foreach (int key in pitchTable.Keys)
            {
                // Slot values are distinct, so at most one key matches and enumeration order does
                // not matter; for example, 21 reduces to 5, giving class 3, while unassigned slots
                // such as 8 return -1.
                if (pitchTable[key] == mappingPitch % 16)
                {
                    return key;
                }
            }
            return -1;
        }

        public const int PERCUSSIONINDEX = 8;
        /// <summary>
        /// looking up for pitch index
        /// </summary>
        public static int GetSFXPitch()
        {
            return PERCUSSIONINDEX;
        }

        /// <summary>
        /// looking up for pitch text
        /// </summary>
        public static string GetPitchText(int sourcePitch)
        {
            return pitchTextTable[sourcePitch % 12];
        }
    }
}
