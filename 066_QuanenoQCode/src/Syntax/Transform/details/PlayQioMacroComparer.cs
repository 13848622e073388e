/*
 * Orders PlayQioMacro values by voice index, then S-mode, then channel. Two macros compare equal
 * only when all three fields match.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Syntax.Transform.details
{
	internal class PlayQioMacroComparer : IComparer<PlayQioMacro>
	{
	    #region Interface Implementations

	    #region IComparer<PlayQioMacro>

	    public int Compare(PlayQioMacro x, PlayQioMacro y)
	    {
            var r = x.VoiceIndex.CompareTo(y.VoiceIndex);
            if (r != 0)
                return r;
            // Boolean CompareTo puts false before true, so a non-S macro sorts ahead of its S-mode
            // twin.
            r = x.SMode.CompareTo(y.SMode);
            if (r != 0)
                return r;
            r = x.Channel.CompareTo(y.Channel);
            return r;
	    }

	    #endregion

	    #endregion
	}
}
