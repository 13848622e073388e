/*
 * ROM word width: undefined, one byte or two bytes, implicit 0 to 2.
 */
namespace Quaneno.Assembly.Linker
{
    internal enum RomWidth
    {
        Undfine,
        OneByte,
        TwoByte,
    }
}
