/*
 * Selects a speed setting, and the type-level default is Fast (1).
 */
using System.ComponentModel;

namespace Quaneno.QCode.Core.Project
{
	/// <summary>
	/// Describes the SpeedMode enumeration.
	/// </summary>
    [DefaultValue(SpeedMode.Fast)]
    public enum SpeedMode {
        [Description("Standard")]
        Standard = 0,
        [Description("Fast")]
        Fast = 1,
        [Description("Fast_Plus")]
        FastPlus = 2,

        /// <summary>
        /// Fastest aliases FastPlus (2) and Slow aliases Standard (0), so no new values are added.
        /// </summary>
        Fastest = FastPlus,
        Slow = Standard,
    }
}
