using System;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Web.Plugin.Core
{
    internal static class ChipUtility
    {
        /// <summary>
        /// Converts a chip family name to a ChipFamily based on enum description
        /// </summary>
        public static ChipFamily ConvertChipFamily(string name)
        {
            // Matches against each member's description text rather than its identifier; the
            // comparison is exact and case-sensitive.
            foreach (var t in (ChipFamily[])Enum.GetValues(typeof(ChipFamily)))
            {
                if (EnumEx.GetDescription(t) == name)
                {
                    return t;
                }
            }
            // Unmatched or null names fall back to ChipFamilyUnknown instead of throwing.
            return ChipFamily.ChipFamilyUnknown;
        }

        /// <summary>
        /// Converts a OTP ID Name to a OtpId based on enum values string
        /// </summary>
        public static OtpId ConvertOtpId(string name)
        {
            foreach (var t in (OtpId[])Enum.GetValues(typeof(OtpId)))
            {
                // Compares with the enum member name; if two members share a value, ToString may
                // return the same name for both.
                if (t.ToString() == name)
                {
                    return t;
                }
            }
            // Unmatched or null names fall back to Unregisted.
            return OtpId.Unregisted;
        }
    }
}
