/*
 * How a repeat count is given: a number, one of four register forms, or INDEFINITE.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    enum StepRepeatType
    {
        NUMBER,
        REGISTER,
        REGISTER8,
        REGISTER_PAIR,
        REGISTER8_PAIR,
        INDEFINITE,
    }
}
