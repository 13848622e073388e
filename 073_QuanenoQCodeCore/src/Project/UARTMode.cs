/*
 * Sets UART direction with bit values, where TX is bit 0 and RX is bit 1.
 */
using System.ComponentModel;

namespace Quaneno.QCode.Core.Project
{
	/// <summary>
	/// Describes the UARTMode enumeration.
	/// </summary>
    [DefaultValue(UARTMode.TX)]
    public enum UARTMode {
        [Description("TX")]
        TX = 0x00000001,
        [Description("RX")]
        RX = 0x00000002,
        /// <summary>
        /// TX_RX is 3, which is TX | RX. RX_TX and TXRX are aliases of it.
        /// </summary>
        [Description("TX + RX")]
        TX_RX = 0x00000003,

        RX_TX = TX_RX,
        TXRX = TX_RX,
    }
}
