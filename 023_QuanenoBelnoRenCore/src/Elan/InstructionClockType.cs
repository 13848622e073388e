/*
 * Instruction clock length; T2 is value 0 and T4 value 1, the reverse of the Alpha enum.
 */
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Elan
{
    internal enum InstructionClockType
    {
        [NameDisplay("2 clocks")]
        T2,
        [NameDisplay("4 clocks")]
        T4
    }
}
