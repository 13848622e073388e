/*
 * Holds when the mask body recommended for the bin file is an ASIC body with a pin at the given
 * foot number whose port mode equals the given mode. Any other body type yields false, and nothing
 * is cached.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using System.Linq;

namespace Quaneno.Bin.Html.RuleCondition.details
{
    internal class AsicPinIoOnly : IRuleCondition
    {
        private readonly int _pinNo;
        private readonly AsicPortModeType _ioMode;

        public AsicPinIoOnly(int pinNo, AsicPortModeType ioMode)
        {
            _pinNo = pinNo;
            _ioMode = ioMode;
        }

        public bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            AsicMaskRomBase mask = MaskRomManager.GetBody(BinFileManager.RecommendedMask(binfile.BinFile) ) as AsicMaskRomBase;
            if (mask != null && mask.Pins.Where(p => p.PortModeType == _ioMode && p.Feet == _pinNo).Any())
            {
                return true;
            }
            return false;
        }
    }
}
