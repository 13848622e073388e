/*
 * True when the mask body recommended for the bin file is an ASIC body with a pin at the given
 * foot number in the given port mode.
 */
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Chips.Asics;
using Quaneno.Core;

namespace Quaneno.Bin.Html.Core.RuleCondition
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

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            // If the recommended mask's body is not an AsicMaskRomBase, the result is false.
            AsicMaskRomBase body = MaskRomManager.GetBody(BinFileManager.RecommendedMask(binfile.BinFile)) as AsicMaskRomBase;
            if (body != null && body.Pins.Where(p => p.PortModeType == _ioMode && p.Feet == _pinNo).Any())
            {
                return true;
            }
            return false;
        }
    }
}
