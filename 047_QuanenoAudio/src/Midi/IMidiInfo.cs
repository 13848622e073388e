#region using
using System.Collections.Generic;
using Quaneno.Core;
#endregion

namespace Quaneno.Audio.Midi
{
    /// <summary>
    /// Specified Midi info interface
    /// </summary>
    public interface IMidiInfo
    {
        /// <summary>
        /// Target midi-file name
        /// </summary>
        string Name { get; }

        #region MelodyMarker
        /// <summary>
        /// Markers found in the MIDI file; the list may be empty.
        /// </summary>
        List<IMelodyMarker> MelodyMarker { get; }
        #endregion

        /// <summary>
        /// The result depends on the chip family passed in, so the same file can give different
        /// counts.
        /// </summary>
        int GetUsedMaxChannel(ChipFamily chipFamily);
    }
}
