/*
 * Selects the channel for in-system programming, numbered 0 to 5, where 0 is Disable.
 */
using System.ComponentModel;

namespace Quaneno.QCode.Core.Project
{
	/// <summary>
	/// Describes the ISPMode enumeration.
	/// </summary>
    public enum ISPMode {
        [Description("Disable")]
        Disable = 0,
        [Description("UART")]
        UART = 1,
        [Description("Bluetooth")]
        Bluetooth = 2,
        [Description("NFC")]
        NFC = 3,
        /// <summary>
        /// RS485 has no Description attribute, unlike every other member.
        /// </summary>
        RS485 = 4,

        [Description("SPI")]
        SPI = 5,
    }
}
