/*
 * True when the given pin number is greater than the number of IO-type pins on the recommended
 * ASIC mask body.
 */
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class HaveNoAicIoPin : IRuleCondition
    {
        private readonly int _pinNo;
        private bool _executed;
        private bool _isTrue;

        public HaveNoAicIoPin(int pinNo)
        {
            _pinNo = pinNo;
        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            // The answer is computed on the first call and reused for every later target and bin
            // file.
            if (!_executed)
            {
                _executed = true;
                _isTrue = Evaluate(binfile);
            }
            return _isTrue;
        }

        private bool Evaluate(IBinFileWarp binfile)
        {
            AsicMaskRomBase body = MaskRomManager.GetBody(BinFileManager.RecommendedMask(binfile.BinFile)) as AsicMaskRomBase;
            if (body != null)
            {
                int count =
                   body.Pins.Count(pin => pin.PortType == AsicPortType.Io);
                // For example, with 8 IO pins, pin number 9 gives true and 8 gives false. A body
                // that is not ASIC gives false.
                if (_pinNo > count)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
