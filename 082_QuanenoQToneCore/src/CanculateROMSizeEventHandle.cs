/*
 * Declares a parameterless delegate with no return value for event subscribers.
 */
namespace Quaneno.QTone.Core
{
    public delegate void CanculateROMSizeEventHandle();
}
