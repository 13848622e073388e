/*
 * Chooses how pitch is set, numbered 0 to 3.
 */
using System.ComponentModel;

namespace Quaneno.QCode.Core.Project.Option
{
	/// <summary>
	/// Describes the PitchType enumeration.
	/// </summary>
    public enum PitchType {
        [Description("Human")]
        Human = 0,
        /// <summary>
        /// The description of PureTone is "Tone", so the displayed text differs from the member
        /// name.
        /// </summary>
        [Description("Tone")]
        PureTone = 1,

        [Description("Fixed")]
        Fixed = 2,
        [Description("Range")]
        Range = 3,
    }
}
