/*
 * Lists two instruction kinds, each carrying a Description attribute that names its opcodes and
 * the bit width of its parameter.
 */
using System.ComponentModel;

namespace Quaneno.QFile.Core
{
    public enum RollingInstructionType
    {
        [Description("MOVIA / RETIA (8-bit param)")]
        Bit8,

        [Description("TABLEA (14-bit param)")]
        Bit14,
    }
}
