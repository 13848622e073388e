/*
 * A step whose PWM pin is a settable operand.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal interface IPwmIoStep
    {
        Operand Pin { get; set; }
    }
}
