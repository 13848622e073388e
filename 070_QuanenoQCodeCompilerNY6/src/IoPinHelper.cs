/*
 * Lists the NY6 special pin usages that count as reserved.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen;

namespace Quaneno.QCode.Compiler.NY6
{
    /// <summary>
    /// 핀과 관련된 helper method 및 property. (NY6-series)
    /// </summary>
    internal static class IoPinHelper
    {
        /// <summary>
        /// 특별 용도 사용중이 되어 있는 핀 리스트.
        /// </summary>
        public static IEnumerable<SpecialUsage> ReservedUsages
        {
            // Each read builds a new array, so changing a returned array never affects later
            // reads.
            get
            {
                // Fourteen usages, covering comparator, IR, matrix key, reset, SC and SPI pins.
                return new SpecialUsage[] 
                {
                    NY6SpecialUsage.COMPARATOR_MINUS,
                    NY6SpecialUsage.COMPARATOR_PLUS,
                    NY6SpecialUsage.IR_RX,
                    NY6SpecialUsage.IR_TX,
                    NY6SpecialUsage.MATRIX_INPUT,
                    NY6SpecialUsage.MATRIX_OUTPUT,
                    NY6SpecialUsage.RESET,
                    NY6SpecialUsage.SC_IR_DATA,
                    NY6SpecialUsage.SC_SPI_CLOCK,
                    NY6SpecialUsage.SC_SPI_DATA,
                    NY6SpecialUsage.SPI_CLK,
                    NY6SpecialUsage.SPI_CSB,
                    NY6SpecialUsage.SPI_DATA0,
                    NY6SpecialUsage.SPI_DATA1
                };
            }
        }
    }
}
