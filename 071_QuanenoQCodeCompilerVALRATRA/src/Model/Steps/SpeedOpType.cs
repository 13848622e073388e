/*
 * Operand widths for a speed operation. UNKNOWN comes last, so the default value 0 is TYPE_8BIT
 * rather than UNKNOWN.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    internal enum SpeedOpType
    {
        TYPE_8BIT,
        TYPE_16BIT,
        UNKNOWN,
    }
}
