/*
 * Width of a ROM word: one byte, two bytes, or not yet set.
 */
namespace Quaneno.Assembly.Linker.Core
{
    internal enum RomWidth
    {
        Undfine,
        OneByte,
        TwoByte,
    }
}
