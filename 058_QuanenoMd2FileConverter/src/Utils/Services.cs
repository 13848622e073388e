using Quaneno.Md2FileConverter.Collection;

namespace Quaneno.Md2FileConverter.Utils
{
    /// <summary>
    /// Provided services for the convertering.
    /// </summary>
    internal static class Services
    {
        /// <summary>
        /// A new collection is built on each access.
        /// </summary>
        private static PitchCollection Pitchs
        {
            get { return new PitchCollection(); }
        }

        /// <summary>
        /// Gets the count of pitch.
        /// </summary>
        internal static int Count { get { return 16; } }

        /// <summary>
        /// Gets the source pitch.
        /// </summary>
        /// <param name="mappingPitch">Specifies the mapping pitch.</param>
        /// <returns>The pitch number.</returns>
        internal static int GetSourcePitch(this int mappingPitch)
        {
            foreach (var pitch in Pitchs.Keys)
            {
                // The mapping pitch is taken modulo 16, not the collection count, before the
                // lookup; -1 means no match.
                if (Pitchs[pitch].Key == (mappingPitch % Count)) { return pitch; }
            }
            return -1;
        }

        /// <summary>
        /// Get the count of pitch.
        /// </summary>
        internal static int GetPitchCount
        {
            get { return Pitchs.Count; }
        }

        /// <summary>
        /// Get the mapping pitch.
        /// </summary>
        /// <param name="sourcePitch">Specifies the source pitch.</param>
        /// <returns>The pitch.</returns>
        internal static int GetMappingPitch(this int sourcePitch)
        {
            // Wraps the source pitch by the collection count, so it works with any octave.
            return Pitchs[sourcePitch % GetPitchCount].Key;
        }

        /// <summary>
        /// Get the SFX's pitch.
        /// </summary>
        /// <returns>The pitch.</returns>
        public static int GetSFXPitch()
        {
            return 8;
        }

        /// <summary>
        /// Get the pitch text.
        /// </summary>
        /// <param name="pitch">Specifies the pitch.</param>
        /// <returns>The tone's text.</returns>
        internal static string GetPitchText(this int pitch)
        {
            return Pitchs[pitch % GetPitchCount].Value;
        }

        /// <summary>
        /// Get the pitch name.
        /// </summary>
        /// <param name="pitch">Specifies the pitch.</param>
        /// <returns>Gets the name of the pitch.</returns>
        internal static string GetPitchName(this int pitch)
        {
            return string.Format("{0}{1}", pitch.GetPitchText(), pitch.GetOctave());
        }

        /// <summary>
        /// Gets the octave of source pitch.
        /// </summary>
        /// <param name="sourcePitch">Specifies the source pitch.</param>
        /// <returns>The octave which contains the pitch.</returns>
        internal static int GetOctave(this int sourcePitch)
        {
            // Integer division by the pitch count minus one; with a count of 12, pitch 60 gives
            // octave 4.
            return (sourcePitch / GetPitchCount) - 1;
        }
    }
}
