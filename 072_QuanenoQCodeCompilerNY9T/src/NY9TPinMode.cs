/*
 * Pin modes: normal I/O, touch or PWM output. NORMAL_IO is the default.
 */
namespace Quaneno.QCode.Compiler.NY9T
{
    internal enum NY9TPinMode
    {
        NORMAL_IO,
        TOUCH,
        PWM_OUTPUT,
    }
}
