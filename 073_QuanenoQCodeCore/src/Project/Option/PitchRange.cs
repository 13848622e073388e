/*
 * Selects a pitch band, where Low, Middle and High are 0 to 2.
 */
using System.ComponentModel;

namespace Quaneno.QCode.Core.Project.Option
{
	/// <summary>
	/// Describes the PitchRange enumeration.
	/// </summary>
    public enum PitchRange {
        [Description("Low")]
        Low = 0,
        [Description("Middle")]
        Middle = 1,
        [Description("High")]
        High = 2,

        /// <summary>
        /// Values 3 to 5 carry frequency labels but continue the same numbering. The leading
        /// underscore is needed because a C# identifier cannot start with a digit.
        /// </summary>
        [Description("16MHz")]
        _16MHz = 3,
        [Description("32MHz")]
        _32MHz = 4,
        [Description("48MHz")]
        _48MHz = 5,
    }
}
