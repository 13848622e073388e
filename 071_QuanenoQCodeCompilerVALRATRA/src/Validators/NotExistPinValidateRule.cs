/*
 * Checks each pin an IO setting refers to against the pin list of the mask ROM given to the
 * constructor, and reports InvalidIoPin where that pin is written. Plain pin settings are checked
 * first. Then the second and first elements of the matrix pairs are checked, each column
 * deduplicated, so a pin repeated within one column is reported once.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    internal class NotExistPinValidateRule : IIoValidatorRule
    {
        readonly IMicronMaskRom body;
        public NotExistPinValidateRule(IMicronMaskRom body)
        {
            this.body = body;
        }

        public void Apply(NY7IoSetting setting, IErrorCollect ec)
        {
            foreach (var setMap in setting.Settings)
            {
                var pin = setMap.Item1;
                // A pin exists only if some ROM pin matches both its Port and its Feet.
                if (!this.body.Pins.Any(o => o.Port == pin.Port && o.Feet == pin.Feet))
                {
                    //不存在的IOPIN
                    ec.Add(IoSyntaxHelper.FindPinLocationOfPinStatement(setting, pin), QCodeErrorId.InvalidIoPin, pin);
                }
            }
            //matrix
            foreach (var pin in setting.MatrixPins.Select(o => o.Item2).Distinct())
            {
                //system pin not check
                if (pin == PinName.GND)
                {
                    // GND is never looked up in the ROM pin list, so it is always accepted inside
                    // a matrix.
                    continue;
                }
                //vdd is not allowed
                if (pin == PinName.VDD)
                {
                    // VDD is rejected outright, and the continue stops the generic lookup from
                    // reporting it a second time.
                    ec.Add(IoSyntaxHelper.FindPinLocationOfMatrixStatement(setting, pin), QCodeErrorId.InvalidIoPin, pin);
                    continue;
                }
                //generic pin check
                if (!this.body.Pins.Any(o => o.Port == pin.Port && o.Feet == pin.Feet))
                {
                    //不存在的IOPIN
                    ec.Add(IoSyntaxHelper.FindPinLocationOfMatrixStatement(setting, pin), QCodeErrorId.InvalidIoPin, pin);
                }
            }
            // Applies the same checks to the first element of each pair; a pin that appears in
            // both columns can be reported by each loop.
            foreach (var pin in setting.MatrixPins.Select(o => o.Item1).Distinct())
            {
                //system pin not check
                if (pin == PinName.GND)
                {
                    continue;
                }
                //vdd is not allowed
                if (pin == PinName.VDD)
                {
                    ec.Add(IoSyntaxHelper.FindPinLocationOfMatrixStatement(setting, pin), QCodeErrorId.InvalidIoPin, pin);
                    continue;
                }
                //generic pin check
                if (!this.body.Pins.Any(o => o.Port == pin.Port && o.Feet == pin.Feet))
                {
                    //不存在的IOPIN
                    ec.Add(IoSyntaxHelper.FindPinLocationOfMatrixStatement(setting, pin), QCodeErrorId.InvalidIoPin, pin);
                }
            }
        }
    }
}
