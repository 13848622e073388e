/*
 * Sets POV polarity, where None (0) has an empty description.
 */
using System.ComponentModel;

namespace Quaneno.QCode.Core.Project
{
	/// <summary>
	/// Describes the POVPolarity enumeration.
	/// </summary>
    public enum POVPolarity {
        [Description("")]
        None = 0,
        [Description("Disable")]
        Disable = 1,
        [Description("Positive")]
        Positive = 2,
        [Description("Negative")]
        Negative =3,

        /// <summary>
        /// PositiveWave and NegativeWave are aliases equal to 2 and 3, so they compare equal to
        /// Positive and Negative. Only MixedWave adds a new value, 4.
        /// </summary>
        PositiveWave = Positive,
        NegativeWave = Negative,
        [Description("MixedWave")]
        MixedWave = 4,
    }
}
