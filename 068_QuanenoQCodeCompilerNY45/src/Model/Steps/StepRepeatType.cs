/*
 * Ways a repeat step gets its count: a NUMBER, one of four register forms, or INDEFINITE.
 */
namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    enum StepRepeatType
    {
        NUMBER,
        REGISTER,
        REGISTER8,
        REGISTER_PAIR,
        REGISTER8_PAIR,
        INDEFINITE
    }
}
