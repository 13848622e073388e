using Quaneno.Core;

namespace Quaneno.Assembly.Linker.Core.RomFormaters
{
    /// <summary>
    /// NY8 family: the instruction words have the ROM bus width of the chip (14 bits).
    /// </summary>
    internal class Ny8RomDataFormater : MicronRomDataFormater
    {
        public Ny8RomDataFormater(IMicronMaskRom mask)
            : base(mask.RomBusWidth)
        {
        }
    }
}
