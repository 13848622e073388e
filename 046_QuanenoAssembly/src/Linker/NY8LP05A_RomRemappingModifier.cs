using Quaneno.Assembly.Disa;
using Quaneno.Core;

namespace Quaneno.Assembly.Linker
{
    /// <summary>
    /// For the NY8LP05A bodies: an image that reaches the top area of the ROM has its first bytes
    /// moved up there (NY8LP_RomRemappingUtil), as the chip maps them.
    /// </summary>
    internal class NY8LP05A_RomRemappingModifier : IRomDataModifier
    {
        private readonly MicronMaskRomBase _mask;

        public NY8LP05A_RomRemappingModifier(MicronMaskRomBase mask)
        {
            _mask = mask;
        }

        public void Modify(ref byte[] data)
        {
            data = NY8LP_RomRemappingUtil.MoveData(_mask, data, data.Length);
        }
    }
}
