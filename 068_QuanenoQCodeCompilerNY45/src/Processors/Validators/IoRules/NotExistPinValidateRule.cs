/*
 * Reports NOT_EXIST_PIN for every pin named in the I/O settings or in the matrix that the chip
 * body given at construction lacks. Pins are matched against body.Pins by port and feet.
 * IoValidateRuleHelper supplies the location: the pin statement for plain settings and the matrix
 * statement for matrix pins.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Syntax;
using System.Linq;
namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.IoRules
{
    class NotExistPinValidateRule : IIoValidatorRule
    {
        IMicronMaskRom body;

        public NotExistPinValidateRule(IMicronMaskRom body)
        {
            this.body = body;
        }

        public void Apply(NY45IoSetting setting, IErrorCollect ec)
        {
            // Item1 of each setting tuple is the pin name.
            foreach(var item in setting.Settings) {
                var name = item.Item1;

                if (!this.body.Pins.Any(o => o.Port == name.Port && o.Feet == name.Feet)) {
                    ec.Add(IoValidateRuleHelper.FindPinLocationOfPinStatement(setting, name),
                        QCodeErrorId.NOT_EXIST_PIN, name);
                }
            }

            // Distinct stops a pin that appears in several matrix pairs from being reported more
            // than once in this pass.
            foreach(var item in setting.MatrixPins.Select(o => o.Item2).Distinct()) {
                var name = item;
                // GND is accepted in the matrix without a chip lookup, while VDD is reported as
                // not existing whenever it appears.
                if (name == PinName.GND) {
                    continue;
                }
                else if (name == PinName.VDD) {
                    ec.Add(IoValidateRuleHelper.FindPinLocationOfMatrixStatement(setting, name),
                        QCodeErrorId.NOT_EXIST_PIN, name);
                    continue;
                }

                if (!this.body.Pins.Any(o => o.Port == name.Port && o.Feet == name.Feet)) {
                    ec.Add(IoValidateRuleHelper.FindPinLocationOfMatrixStatement(setting, name),
                        QCodeErrorId.NOT_EXIST_PIN, name);
                    continue;
                }
            }

            // Same checks for the Item1 side of each pair, so a pin used on both sides can be
            // reported twice, once per pass.
            foreach (var item in setting.MatrixPins.Select(o => o.Item1).Distinct())
            {
                var name = item;
                if (name == PinName.GND)
                {
                    continue;
                }
                else if (name == PinName.VDD)
                {
                    ec.Add(IoValidateRuleHelper.FindPinLocationOfMatrixStatement(setting, name),
                        QCodeErrorId.NOT_EXIST_PIN, name);
                    continue;
                }

                if (!this.body.Pins.Any(o => o.Port == name.Port && o.Feet == name.Feet))
                {
                    ec.Add(IoValidateRuleHelper.FindPinLocationOfMatrixStatement(setting, name),
                        QCodeErrorId.NOT_EXIST_PIN, name);
                    continue;
                }
            }
        }

    }
}
