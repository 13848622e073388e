/*
 * Lists the special pin usages that this target treats as reserved, drawn from the
 * IxbeZoSpecialUsage constants.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo
{
    internal static class IoPinHelper
    {
        /// <summary>
        /// Builds a fresh array of 18 usages on every read, so callers get a new instance each
        /// time; direct I/O, RFC and QFID usages are left out.
        /// </summary>
        public static IEnumerable<SpecialUsage> ReservedUsages
        {
            get
            {
                return new SpecialUsage[] {
                    IxbeZoSpecialUsage.IR_RX,
                    IxbeZoSpecialUsage.IR_TX,
                    IxbeZoSpecialUsage.MATRIX_INPUT,
                    IxbeZoSpecialUsage.MATRIX_OUTPUT,
                    IxbeZoSpecialUsage.RESET,
                    IxbeZoSpecialUsage.SC_IR_DATA,
                    IxbeZoSpecialUsage.SC_SPI_CLOCK,
                    IxbeZoSpecialUsage.SC_SPI_DATA,
                    IxbeZoSpecialUsage.SPI_CLK,
                    IxbeZoSpecialUsage.SPI_CSB,
                    IxbeZoSpecialUsage.SPI_DATA0,
                    IxbeZoSpecialUsage.SPI_DATA1,
                    IxbeZoSpecialUsage.I2C_CLOCK,
                    IxbeZoSpecialUsage.I2C_DATA,
                    IxbeZoSpecialUsage.UART_RX,
                    IxbeZoSpecialUsage.UART_TX,
                    IxbeZoSpecialUsage.IOEXP_SDA,
                    IxbeZoSpecialUsage.IOEXP_SCL
                };
            }
        }
    }
}
