/*
 * Orders LED sequence playback, numbered 0 to 4.
 */
using System.ComponentModel;

namespace Quaneno.QCode.Core.Project
{
	/// <summary>
	/// Describes the LedSequenceMode enumeration.
	/// </summary>
    [DefaultValue("Normal")]
    public enum LedSequenceMode {
        /// <summary>
        /// The type-level DefaultValue is the string "Normal" rather than LedSequenceMode.Normal.
        /// None has an empty description.
        /// </summary>
        [Description("")]
        None = 0,
        [Description("Normal")]
        Normal = 1,
        [Description("Reverse")]
        Reverse = 2,

        [Description("Interval")]
        Interval = 3,
        [Description("Loop")]
        Loop = 4,
    }
}
