/*
 * How a repeat count is given: a number, a register form or indefinite.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal enum StepRepeatType
    {
        NUMBER,
        REGISTER,
        REGISTER8,
        REGISTER_PAIR,
        REGISTER8_PAIR,
        INDEFINITE
    }
}
