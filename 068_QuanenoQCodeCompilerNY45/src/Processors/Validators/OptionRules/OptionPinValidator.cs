/*
 * Checks the five pin-carrying options against each other and against the chip body. Each set
 * option is compared with every other set option in both orders, so one conflict can be reported
 * at both options. A port value conflicts with a pin on that port or with the same port. A value
 * that is a pin found on the body is then checked for NY5 hardware support.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using System.Linq;
namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.OptionRules
{
    class OptionPinValidator : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            var pinOptions = new OptionId[]
            {
                OptionId.ResetPin_Config,
                OptionId.IR_RX_Carrier,
                OptionId.IR_TX_Carrier,
                OptionId.Filter_XTALI_InputPin,
                OptionId.Filter_XTALO_InputPin
            };

            foreach (var ids in pinOptions)
            {
                if (!option.IsOptionSet(ids))
                {
                    continue;
                }

                // Example: ResetPin_Config holds port P and IR_TX_Carrier holds a pin on P. With
                // ids as ResetPin_Config, the port-then-pin branch adds ERR_072 at IR_TX_Carrier.
                // With ids as IR_TX_Carrier, the pin-then-port branch adds ERR_078 at
                // ResetPin_Config. Two pin values are not compared, since no branch handles that
                // pair.
                foreach (var other in pinOptions.Where(o => o != ids))
                {
                    if (!option.IsOptionSet(other))
                    {
                        continue;
                    }

                    var first = option.GetValue(ids);
                    var second = option.GetValue(other);
                    if (first != null && second != null)
                    {
                        if (first is MicronPort mp && second is PinName pin1)
                        {
                            if (pin1.Port == mp)
                            {
                                ec.Add(option.GetOptionLocation(other), QCodeErrorId.ERR_072_RelatedPinShouldNotEqual,
                                    pin1);
                            }
                        }
                        else if (first is PinName pin0 && second is MicronPort mp0)
                        {
                            if (pin0.Port == mp0)
                            {
                                ec.Add(option.GetOptionLocation(other), QCodeErrorId.ERR_078_RelatedPinShouldNotEqual,
                                    mp0);
                            }
                        }
                        else if (first is MicronPort mp1 && second is MicronPort mp2)
                        {
                            if (mp1 == mp2)
                            {
                                ec.Add(option.GetOptionLocation(other), QCodeErrorId.ERR_078_RelatedPinShouldNotEqual,
                                    mp2);
                            }
                        }
                    }
                }

                // Only a PinName value that exists on the body gets the hardware check; a port
                // value or a pin the body lacks skips it.
                var pn = option.GetValue(ids) as PinName;
                if (pn == null)
                {
                    continue;
                }

                var pin = ((IMicronMaskRom)option.Body).GetPin(pn.Port, pn.Feet);
                if (pin == null)
                {
                    continue;
                }

                // On NY5 only, IR_TX_Carrier needs a pin supporting PWM1 and ResetPin_Config a pin
                // supporting TimerCap1. The other three options get no check here.
                switch (ids)
                {
                    case OptionId.IR_TX_Carrier:
                    {
                        if (option.ChipFamily == ChipFamily.NY5 && !pin.Supports(MicronPinFunction.PWM1))
                        {
                            ec.Add(option.GetOptionLocation(ids), QCodeErrorId.ERR_058_NotAvaiablePin, ids.QcText(),
                                pn);
                        }
                    }
                        break;

                    case OptionId.ResetPin_Config:
                    {
                        if (option.ChipFamily == ChipFamily.NY5 && !pin.Supports(MicronPinFunction.TimerCap1))
                        {
                            ec.Add(option.GetOptionLocation(ids), QCodeErrorId.ERR_058_NotAvaiablePin, ids.QcText(),
                                pn);
                        }
                    }
                        break;
                }
            }
        }
    }
}
