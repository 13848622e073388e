/*
 * Describes one flash part. The default constructor yields an unrecognized part, while the code
 * constructor decodes its three codes through FlashFactory and derives both sizes from the
 * resulting ROM type.
 */
namespace Quaneno.USBClassLibrary.Core
{
    internal class FlashInfomation
    {
        public FlashInfomation()
        {
            Mark = FlashMark.MXIC;
            Kind = FlashType.Uknow;
            RomType = FlashROMType.Unknow;
            MaxSectorEraseSize = 0;
            // -1 lies outside every code FlashFactory recognizes, matching the Uknow and Unknow
            // kinds set above.
            FlashCode = -1;
            ROMCode = -1;
            ROMSize = 0;
        }

        public FlashInfomation(int romCode, int flashCode, int markCode)
        {
            ROMCode = romCode;
            FlashCode = flashCode;
            Kind = FlashFactory.GetFlashType(flashCode);
            RomType = FlashFactory.GetROMType(romCode);
            Mark = FlashFactory.GetMARK(markCode);
            MaxSectorEraseSize = FlashFactory.GetMAXSectorEraseSize(RomType);
            // ROMSize is the enum's underlying integer times 131072 (128 × 1024), so a type whose
            // value is n gives n × 128 KiB; it must come after RomType is set.
            ROMSize = ((int)RomType) * 131072;
        }

        public int ROMSize { get; private set; }
        public int ROMCode { get; private set; }
        public int FlashCode { get; private set; }
        public int MaxSectorEraseSize { get; private set; }

        public FlashROMType RomType { get; private set; }
        public FlashType Kind { get; private set; }
        public FlashMark Mark { get; private set; }
    }
}
