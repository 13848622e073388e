/*
 * IR wakeup modes; UNKNOWN has no QcText text, unlike SW and HW.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.Model
{
    internal enum IrWakeup
    {
        UNKNOWN,
        [QcText("SW")]
        SW,
        [QcText("HW")]
        HW
    }
}
