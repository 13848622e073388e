/*
 * The operand width of a speed operation: 8-bit, 16-bit, or UNKNOWN, which comes last with value
 * 2.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Steps {
    enum SpeedOpType {
        TYPE_8BIT,
        TYPE_16BIT,
        UNKNOWN,
    }
}
