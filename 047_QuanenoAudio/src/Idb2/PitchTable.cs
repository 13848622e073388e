/*
 * Converts between note names and MIDI pitch numbers 24 through 119, using two tables filled in
 * the static constructor. PitchListTable holds compact keys such as "C#4", while the private
 * padded table gives natural notes two trailing spaces; both use the same numbering. The lookups
 * scan these tables by key or by value. The plain lookups throw when nothing matches, and the
 * padded one returns an empty string instead.
 */
namespace Quaneno.Audio.Idb2
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Defines the <see cref="PitchTable" />
    /// </summary>
    public static class PitchTable
    {
        #region public static Dictionary<string, int> PitchListTable = new ();
        /// <summary>
        /// Defines the PitchListTable
        /// </summary>
        public static Dictionary<string, int> PitchListTable = new ();

        #endregion

        #region private static readonly Dictionary<string, int> _pitchListTableWithSpace = new ();

        /// <summary>
        /// Defines the _pitchListTableWithSpace
        /// </summary>
        private static readonly Dictionary<string, int> _pitchListTableWithSpace = new ();

        #endregion

        #region private static readonly string[] pitchArray = new string[...] {...}

        /// <summary>
        /// Defines the pitchArray
        /// </summary>
        private static readonly string[] pitchArray = new string[] { "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B" };

        #endregion

        #region private static readonly string[] _pitchArrayWithSpace = new string[...] {...}

        /// <summary>
        /// Defines the _pitchArrayWithSpace
        /// </summary>
        private static readonly string[] _pitchArrayWithSpace = new string[] { "C  ", "C#", "D  ", "D#", "E  ", "F  ", "F#", "G  ", "G#", "A  ", "A#", "B  " };

        #endregion

        #region Initializes static members of the <see cref="PitchTable"/> class.

        /// <summary>
        /// Initializes static members of the <see cref="PitchTable"/> class.
        /// </summary>
        static PitchTable()
        {
            // Eight octaves of twelve notes give 96 entries; i runs 0 to 7 but the octave label in
            // the key runs 1 to 8.
            for (int i = 0; i < 8; ++i)
            {
                for (int j = 0; j < pitchArray.Length; ++j)
                {
                    // Value is 24 plus twelve per octave plus the note offset, so "C1" is 24, "A4"
                    // is 24+36+9 = 69 and "B8" is 119, the same span as NyMidiMinPitch to
                    // NyMidiMaxPitch in Constants.
                    PitchListTable.Add(pitchArray[j] + (i + 1).ToString(), (24 + (pitchArray.Length * i + j)));
                }
            }

            for (int i = 0; i < 8; ++i)
            {
                for (int j = 0; j < pitchArray.Length; ++j)
                {
                    // Numbering comes from pitchArray, so both note arrays must keep twelve
                    // entries in the same order; keys look like "C  4" beside "C#4".
                    _pitchListTableWithSpace.Add(_pitchArrayWithSpace[j] + (i + 1).ToString(), (24 + (pitchArray.Length * i + j)));
                }
            }
        }

        #endregion

        #region method public static int GetPitchIndexbyString(string pitchString)

        /// <summary>
        /// The GetPitchIndexbyString
        /// </summary>
        /// <param name="pitchString">The pitchString<see cref="string"/></param>
        /// <returns>The <see cref="int"/></returns>
        public static int GetPitchIndexbyString(string pitchString)
        {
            // Matching is exact and case-sensitive, so "c4" or "C4 " finds nothing; keys are
            // unique, so the first match is the only one.
            foreach (var pair in PitchListTable.Where((pair) => pitchString.Equals(pair.Key)))
            {
                return pair.Value;
            }

            throw new System.Exception("Invalid Pitch Number");
        }

        #endregion

        #region method public static string GetPitchStringByInt(int pitch)

        /// <summary>
        /// The GetPitchStringByInt
        /// </summary>
        /// <param name="pitch">The pitch<see cref="int"/></param>
        /// <returns>The <see cref="string"/></returns>
        public static string GetPitchStringByInt(int pitch)
        {
            // Values are unique, so any pitch outside 24 to 119 falls through to the exception.
            foreach (var pair in PitchListTable.Where((pair) => pitch.Equals(pair.Value)))
            {
                return pair.Key;
            }

            throw new System.Exception("Invalid Pitch Number");
        }
        #endregion


        #region method public static string GetPitchStringWithSpaceByInt(int pitch)

        /// <summary>
        /// The GetPitchStringWithSpaceByInt
        /// </summary>
        /// <param name="pitch">The pitch<see cref="int"/></param>
        /// <returns>The <see cref="string"/></returns>
        public static string GetPitchStringWithSpaceByInt(int pitch)
        {
            foreach (var pair in _pitchListTableWithSpace.Where((pair) => pitch.Equals(pair.Value)))
            {
                return pair.Key;
            }
            // Unlike GetPitchStringByInt, an unknown pitch gives an empty string instead of an
            // exception.
            return string.Empty;
        }
        #endregion
    }
}
