/*
 * Contract for an NY5 voice encoder. It exposes the voice source, the decoded samples, and
 * per-frame mute and Q-IO count lists. Each encode call writes into caller arrays passed by ref
 * and returns an int.
 */
#region using
using System.Collections.Generic;
using Quaneno.Audio.Encode.Util;
#endregion

namespace Quaneno.Audio.Encode.NY5
{
    /// <summary>
    /// Interface of NY5 voice encoder
    /// </summary>
    internal interface INY5Encode
    {
        #region properties
        VoiceSource VoiceData { get; }

        List<short> DecodedVector { get; }

        double DSelectedFactor { get; }

        List<bool> CheckMuteFrameArray { get; }

        List<short> QIOCountInFrameArray { get; }
        #endregion

        #region public methods
        int Encode(int iStartIndex, int iSampleCount, out  double minFrameError, ref short[] encoded, ref short[] decoded);

        int ForceInto(int startIndex, int frameSize, ref short[] encoded, ref short[] decoded);

        /// <summary>
        /// Besides filling the arrays, this call reports the frame size it picked, and it may
        /// change the bit mode, differential flag and scale passed by ref.
        /// </summary>
        int ForceNextFrameInto(int startIndex, out  int frameSize, ref int bitMode, ref bool differential, ref int scale, ref short[] encoded, ref short[] decoded);
        #endregion
    }
}
