/*
 * How a PWM output value is given: as a level or as a percent.
 */
namespace Quaneno.QCode.Compiler.NY9T
{
    internal enum PWMOutValueType
    {
        LEVEL,
        PERCENT,
    }
}
