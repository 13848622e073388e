/*
 * Addressing modes for these instructions. Absulute_start and Absulute_end are markers that
 * bracket the absolute modes. A mode belongs to that group when its value lies between the two
 * markers.
 */
namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    internal enum TelteNixAddressingMode
    {
        ACCUMULATOR,
        Absulute_start,
        ABSOLUTE,
        ABSOLUTE_INDIRECT,
        ABSOLUTE_X_INDEXED,
        ABSOLUTE_X_INDEXED_INDIRECT,
        ABSOLUTE_Y_INDEXED,
        Absulute_end,   /*<----- ABS */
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
