/*
 * Holds conversion options as mutable properties with defaults: an empty product name, a null
 * version, Period on, and Extension and list-file output off.
 */
using Quaneno.Action.Core;
using Quaneno.Core;

namespace Quaneno.Action.ActionConverter
{
    public class TelteNixConvertSettings
    {
        public string ProductName { get; set; } = string.Empty;
        /// <summary>
        /// Null by default, so readers must check it before use.
        /// </summary>
        public System.Version ProductVersion { get; set; } = null;
        public bool Extension { get; set; } = false;
        public bool Period { get; set; } = true;
        public double TimeBase { get; set; } = 0.25;
        public double FrameRate { get; set; } = 80;
        public bool OutputListFile { get; set; } = false;
        public string ListFileDirectory { get; set; } = string.Empty;
        public string MultiChannelListFileName { get; set; } = string.Empty;
    }
}
