/*
 * Compares each pull-high resistor pin of the IO setting with the pin list of the mask ROM chosen
 * by the MaskCode option. Every pin the ROM lacks gets a RESISTOR_IS_NOT_ENABLED error at that
 * pin's statement.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators.IoRules
{
    /// <summary>
    /// Only for the IxbeZo and IxbeZoVirtual families, each pull-high resistor pin must be a pin of
    /// the selected mask ROM.
    /// </summary>
    internal class InputResistorValidateRule : IIoValidatorRule
    {
        public void Apply(IxbeZoIoSetting setting, IErrorCollect ec, IServiceProvider provider)
        {
            // No error is reported when MaskCode is not an IMicronMaskRom, since there is then no
            // pin list to check against.
            IMicronMaskRom rom = provider.GetService<IOptionService>().GetValue(OptionId.MaskCode) as IMicronMaskRom;
            if (null == rom)
            {
                return;
            }
            if (rom.Family != ChipFamily.IxbeZo && rom.Family != ChipFamily.IxbeZoVirtual)
            {
                return;
            }
            foreach (var pin in setting.PullHighResistorPins)
            {
                // A pin matches only when both its port and its foot number agree.
                if (!rom.Pins.Any(p => p.Port == pin.Port && p.Feet == pin.Feet))
                {
                    string pin_name = pin.ToString();
                    ec.Add(IoValidateRuleHelper.FindPinLocationOfPhResistorStatement(setting, pin),
                            QCodeErrorId.RESISTOR_IS_NOT_ENABLED, 
                            pin_name);
                }
            }
        }
    }
}
