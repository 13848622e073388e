/*
 * Sets UART parity, numbered 0 to 2, with Odd as the type-level default.
 */
using System.ComponentModel;

namespace Quaneno.QCode.Core.Project
{
	/// <summary>
	/// Describes the UARTParity enumeration.
	/// </summary>
    [DefaultValue(UARTParity.Odd)]
    public enum UARTParity {
        [Description("Disable")]
        Disable = 0,
        [Description("Even")]
        Even = 1,
        [Description("Odd")]
        Odd = 2,

        /// <summary>
        /// None, NONE, EVEN and ODD alias 0, 0, 1 and 2, differing only in name or case.
        /// </summary>
        None = Disable,
        NONE = Disable,
        EVEN = Even,
        ODD = Odd,
    }
}
