using Quaneno.Core;

namespace Quaneno.Assembly.Linker.Core.RomFormaters
{
    /// <summary>
    /// NY9U family: the instruction words have the ROM bus width of the chip.
    /// </summary>
    internal class Ny9URomDataFormater : MicronRomDataFormater
    {
        public Ny9URomDataFormater(IMicronMaskRom mask)
            : base(mask.RomBusWidth)
        {
        }
    }
}
