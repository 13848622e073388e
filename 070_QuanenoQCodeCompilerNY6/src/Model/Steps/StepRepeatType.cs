/*
 * How a repeat count is given: a number, a register or register pair in two widths, or indefinite.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Steps {
    enum StepRepeatType {
        NUMBER,
        REGISTER,
        REGISTER8,
        REGISTER_PAIR,
        REGISTER8_PAIR,
        INDEFINITE,
    }
}
