/*
 * Contract for a ROM location that can step forward and print itself as text.
 */
namespace Quaneno.Assembly.Asm.Addresses
{
    internal interface IAddress
    {
        int RomAddress { get; }

        IAddress Advance(int step);

        string GetText();
    }
}
