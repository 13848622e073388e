/*
 * Holds when the given pin number exceeds the count of GPIO pins on the ASIC body recommended for
 * the bin file; the first call's answer is cached for every later call.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Core;
using System.Linq;
using Quaneno.Tools;

namespace Quaneno.Bin.Html.RuleCondition.details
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

        public bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            if (!_executed)
            {
                _executed = true;
                _isTrue = Evaluate(binfile);
            }

            return _isTrue;
        }

        private bool Evaluate(IBinFileWrap binfile)
        {
            AsicMaskRomBase mask = MaskRomManager.GetBody(BinFileManager.RecommendedMask(binfile.BinFile)) as AsicMaskRomBase;
            if (mask != null)
            {
                int gpioTotalPinCont = mask.Pins.Count(pin => pin.PortType == AsicPortType.GPIO);
                // Example: a body with 8 GPIO pins gives true for pin number 9 and false for 8; a
                // body that is not ASIC always gives false.
                if ((_pinNo >gpioTotalPinCont))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
