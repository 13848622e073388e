/*
 * A step with settable port and data operands.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal interface IIoExpSetStep
    {
        Operand Port { get; set; }
        Operand Data { get; set; }
    }
}
