/*
 * Operation width: 8-bit, 16-bit or unknown, numbered 0 to 2.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal enum SpeedOpType
    {
        TYPE_8BIT,
        TYPE_16BIT,
        UNKNOWN
    }
}
