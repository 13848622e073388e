/*
 * Exposes a single count of PWM I/O pins to callers.
 */
namespace Quaneno.QCode.Compiler.NY9T.Services
{
    interface IPwmIoService
    {
        int PwmIoPinCount { get; }
    }
}
