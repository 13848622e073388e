/*
 * Single query returning the current program counter as an address value.
 */
namespace Quaneno.Assembly.Asm.Service
{
    internal interface IRomAddressService
    {
        IAddress GetCurrentPc();
    }
}
