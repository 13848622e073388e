/*
 * Maps a chip family name, in any case, to its ChipFamily value, or to UNKNOWN when no member
 * matches.
 */
using System;

using Quaneno.Core;

namespace Quaneno.Assembly.Chips
{
    internal static class ConvertUtil
    {
        internal static ChipFamily ConvertFamily(string value)
        {
            var upper = value.ToUpper();
            // IsDefined is case-sensitive, so the name is upper-cased first; "ny5" becomes "NY5"
            // and then parses.
            if (Enum.IsDefined(typeof(ChipFamily), upper))
            {
                return (ChipFamily)Enum.Parse(typeof(ChipFamily), upper, true);
            }
            else
            {
                return ChipFamily.UNKNOWN;
            }
        }
    }
}
