/*
 * Addressing modes with implicit values in declaration order, so inserting or reordering members
 * shifts every later value.
 */
namespace Quaneno.Assembly.Chips
{
    internal enum TelteNixAddressingMode
    {
        ACCUMULATOR,

        /// <summary>
        /// Absulute_start and Absulute_end are markers, not modes; any absolute mode added must sit
        /// between them to stay inside that bracket.
        /// </summary>
        Absulute_start,

        ABSOLUTE,
        ABSOLUTE_INDIRECT,
        ABSOLUTE_X_INDEXED,
        ABSOLUTE_X_INDEXED_INDIRECT,
        ABSOLUTE_Y_INDEXED,

        Absulute_end,

        IMMEDIATE,

        IMPLIED,

        RELATIVE,

        ZEROPAGE,
        ZEROPAGE_INDIRECT,
        ZEROPAGE_X_INDEXED,
        ZEROPAGE_Y_INDEXED,
        ZEROPAGE_X_INDEXED_INDIRECT,
        ZEROPAGE_INDIRECT_Y_INDEXED,
    }
}
