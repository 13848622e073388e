/*
 * Pin direction with explicit values: UNKNOWN -1, INPUT 0, OUTPUT 1. INPUT is the default.
 */
namespace Quaneno.QCode.Compiler.NY9T
{
    internal enum PinDirection
    {
        UNKNOWN = -1,
        INPUT = 0,
        OUTPUT = 1,
    }
}
