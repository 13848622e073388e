
/*
 * Declares a delegate type whose handlers take no arguments and return nothing.
 */
namespace Quaneno.VoiceEncoder.Core
{
    public delegate void CanculateROMSizeEventHandle();
}
