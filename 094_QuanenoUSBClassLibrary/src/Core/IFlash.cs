/*
 * Describes a flash part: three ID values, maximum and current erase sizes, ROM size, description,
 * vendor text and ROM type. Only EraseSize can be set.
 */
namespace Quaneno.USBClassLibrary.Core
{
    internal interface IFlash
    {
        int ID0 { get; }

        int ID1 { get; }

        int ID2 { get; }

        int MaxmumEraseSize { get; }

        int EraseSize { get; set; }

        int ROM { get; }

        string Description { get; }

        string Company { get; }

        FlashROMType RomType { get; }
    }
}
