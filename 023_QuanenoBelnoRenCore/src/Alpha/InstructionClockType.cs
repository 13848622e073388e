/*
 * Instruction cycle length in oscillator periods; T4 is value 0 and T2 value 1.
 */
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Alpha
{
    internal enum InstructionClockType
    {
        [NameDisplay("4 Oscillator Periods")]
        T4, 
        [NameDisplay("2 Oscillator Periods")]
        T2,
    }
}
