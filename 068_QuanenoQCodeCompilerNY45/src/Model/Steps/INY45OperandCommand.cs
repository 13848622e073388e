/*
 * Operand command with a settable flag telling whether its parent is an interrupt.
 */
namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    interface INY45OperandCommand
    {
        bool ParentIsInterrupt { get; set; }
    }
}
