/*
 * Parses product banner strings: a name, a major.minor version, an optional alpha or beta tag and
 * an optional bracketed build stamp. The result is a ProductVersion, or the name part is matched
 * against the ToolId enum descriptions. Every method runs the same PRODUCT_REGEX.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Tools;

namespace Quaneno.Bin.Factory
{
    public static class ParseFactory
    {
        /// <summary>
        /// For "Tool 3.70 beta [Build: 123456.07]", N is "Tool", V1 "3", V2 "70", SB succeeds, BD
        /// "123456" and BR "07". The end is not anchored, so trailing text is ignored. Multiline
        /// lets the first matching line win.
        /// </summary>
        private static readonly Regex PRODUCT_REGEX = new Regex(@"^(?<N>.*?)\s*(?<V1>\d+)\.(?<V2>\d+)(\s+((?<SA>(alpha|A))|(?<SB>beta)))?(\s+\[Build:?\s*(?<BD>\d{6})\.(?<BR>\d{2})\])?", RegexOptions.IgnoreCase | RegexOptions.Multiline);

        public static ProductVersion ParseVersionString(this string source, ProductVersion defaultValue = null)
        {
            if (string.IsNullOrEmpty(source)) return defaultValue;

            var match = PRODUCT_REGEX.Match(source);
            if (!match.Success) return defaultValue;

            // Build and revision start as "0" and "00" and stay that way when there is no
            // bracketed stamp.
            var version = new ProductVersion(match.Groups["V1"].Value, match.Groups["V2"].Value, "0", "00");

            if (match.Groups["SA"].Success) version.ReleaseType = ProductReleaseType.Alpha;
            else if (match.Groups["SB"].Success) version.ReleaseType = ProductReleaseType.Beta;

            if (match.Groups["BD"].Success) version.Build = match.Groups["BD"].Value;
            if (match.Groups["BR"].Success) version.Revision = match.Groups["BR"].Value;

            return version;
        }

        private static string ParseToolNameString(this string source)
        {
            if (string.IsNullOrEmpty(source)) return null;
            var match = PRODUCT_REGEX.Match(source);
            return match.Success ? match.Groups["N"].Value : null;
        }

        public static ToolId ParseToolNameToolId(this string source)
        {
            var toolName = source.ParseToolNameString();
            if (string.IsNullOrEmpty(toolName))
                return unchecked((ToolId)(-1));

            foreach (var toolId in Enum.GetValues(typeof(ToolId)).OfType<ToolId>())
                if (toolId.GetDescription() == toolName)
                    return toolId;

            return unchecked((ToolId)(-1));
        }
    }
}
