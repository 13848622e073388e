/*
 * Builds a fixed name-to-number table of pitches once, in the static constructor, and looks
 * entries up in either direction, throwing when nothing matches.
 */
using System;
using System.Collections.Generic;
namespace Quaneno.MIDIConverter.Utils
{
    public static class PitchTable
    {
        private static Dictionary<string, int> _pitchListTable = null;
        static string[] pitchArray;


        public static string GetPitchStringByInt(int pitch)
        {
            foreach (var item in _pitchListTable)
            {
                if (pitch.Equals(item.Value))
                    return item.Key;
            }
            // Every entry is scanned first, so numbers below 12 or above 143 reach this throw.
            throw new Exception("Invalid Pitch Number");
        }
        public static int GetPitchNumberByString(string pitchStr)
        {
            foreach (var item in _pitchListTable)
            {
                // The comparison is exact and case-sensitive and only sharp names exist, so "Db4"
                // or "c4" throws; a null pitchStr throws NullReferenceException here.
                if (pitchStr.Equals(item.Key))
                    return item.Value;
            }
            throw new Exception("Invalid Pitch String");
        }


        static PitchTable()
        {

            _pitchListTable = new Dictionary<string, int>();
            pitchArray = new string[] { "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B" };
            for (int i = 0; i < 11; i++)
            {
                for (int j = 0; j < pitchArray.Length; j++)
                {
                    // Names run C0 to B10 over 11 octaves with value 12 + 12*i + j, e.g. "A3" is
                    // 12 + 36 + 9 = 57 and "B10" is 143.
                    _pitchListTable.Add(pitchArray[j] + i.ToString(), 12 + (pitchArray.Length * i + j));
                }
            }
        }
    }
}
