/*
 * Validates the program's option section by running a fixed list of rules, each given the same
 * QCodeOption and the same error collector. The rules defined here cover IC body support, IR
 * settings and their paired option names, and the LVD debounce and ramp-down delay ranges. They
 * also cover client name characters and conflicts between ports and pins assigned to several
 * options. Rules that need services take the provider in their constructor, and the rest read only
 * the option object.
 */
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Validators.OptionRules;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Tools;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    class OptionValidator : IIxbeZoValidator
    {
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Instances are rebuilt on each call and run in array order; no rule stops the others,
            // so one option can collect errors from several rules.
            var rules = new IOptionValidateRule[] {
                new BodySupportValidateRule(provider),
                new ShortDebouncePinValidateRule(provider),
                new LvdDebounceValidateRule(),
                new OptionPinValidator(),
                new SerialRxWithIrBitValidateRule(),
                new TempDisablePackageTestValidateRule(),
                new IrValidateRule(),
                new RfcValidateRule(provider),
                new PwmFrameRateRule(),
                new HardwareFunctionRule(),
                new RapidOffRule(),
                new UartRule(),
                new I2cRule(),
                new ResetPinRule(),
                new ClientRule(),
                new ActionFrameRateRule(),
                new MiscValidateRule(),
                new NY4plusNotSupportedValidateRule()
            };
            // The option object comes from the QCodeProgram service, so every rule sees the same
            // instance.
            var option = provider.GetService<QCodeProgram>().Option;
            foreach (var item in rules)
            {
                item.Validate(ec, option);
            }
        }
    }

    class BodySupportValidateRule : IOptionValidateRule
    {
        IServiceProvider provider;
        public BodySupportValidateRule(IServiceProvider provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// Status comes from the IC body support checker for the body id. Preliminary adds a
        /// warning, NotSupported adds an error with NYASM as second argument, and any other status
        /// adds nothing. All of these are placed at the QCODE option location.
        /// </summary>
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            var checker = provider.GetService<IIcBodySupportChecker>();
            var body = option.Body;
            // With no body there is nothing to look up, so no warning or error is added.
            if (body == null) return;
            var status = checker.GetSupportStatus(body.Id);
            switch (status)
            {
                case IcSupportType.Preliminary:
                    ec.Add(option.GetOptionLocation(OptionId.QOP_QCODE), QCodeWarningId.PreliminarySpecIC_W, body.Id.ToString());
                    break;
                case IcSupportType.NotSupported:
                    ec.Add(option.GetOptionLocation(OptionId.QOP_QCODE), QCodeErrorId.BodyNotSupported_E, body.Id.ToString(), "NYASM");
                    break;
                default: break;
            }
        }
    }

    class ClientRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            // Only a set client name is checked; when NyasmClientNameValidator rejects it, the
            // error argument is the prohibited characters joined by spaces, giving \ / = " as
            // text.
            if (!option.IsOptionSet(OptionId.QOP_QCODE_CLIENT_NAME)) return;
            if (NyasmClientNameValidator.Validate(option.Client)) return;
            ec.Add(option.GetOptionLocation(OptionId.QOP_QCODE_CLIENT_NAME), QCodeErrorId.ProhibitedCharacterInTextBlock_E, string.Join(" ", new[] { '\\', '/', '=', '"' }.Select(c => c.ToString())));
        }
    }
    class IrValidateRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            // Without the IR option, each IR-dependent option that is set gets its own error at
            // its own location, so TX_IR_MODE and RX_IR_DURATION together give two errors.
            if (!option.IsOptionSet(OptionId.QOP_IR))
            {
                foreach (var item in new[] { OptionId.QOP_TX_IR_MODE,
                                             OptionId.QOP_FAR_IR_MODE,
                                             OptionId.QOP_RX_IR_MODE,
                                             OptionId.QOP_NEAR_IR_MODE,
                                             OptionId.QOP_INTERRUPT_INFRARED,
                                             OptionId.QOP_RX_IR_DURATION}.Where(i => option.IsOptionSet(i)))
                {
                    ec.Add(option.Locations[item], QCodeErrorId.IrOptionRequiresIR_E);
                }
            }
            else
            {
                // Rx validates the receive settings and Tx validates none (validateTx is empty);
                // other IR values skip both.
                switch ((IR)option.GetValue(OptionId.QOP_IR))
                {
                    case IR.Tx:
                        validateTx(ec, option);
                        break;
                    case IR.Rx:
                        validateRx(ec, option);
                        break;
                    case IR.RxTx:
                        validateRx(ec, option);
                        validateTx(ec, option);
                        break;
                }
                // The CRC check runs for any IR value, including values the switch does not
                // handle.
                validateCrc(ec, option);
            }
            // The warnings for paired option names are checked whether or not IR is set.
            validateDeprecated(ec, option);
        }

        private void validateRx(IErrorCollect ec, QCodeOption option)
        {
            // The error is placed at the IR option, since the missing duration has no location of
            // its own.
            if (!option.IsOptionSet(OptionId.QOP_RX_IR_DURATION))
            {
                ec.Add(option.Locations[OptionId.QOP_IR], QCodeErrorId.OptionRequired_E, OptionId.QOP_RX_IR_DURATION.QcText());
            }
        }
        private void validateTx(IErrorCollect ec, QCodeOption option) { }
        private void validateCrc(IErrorCollect ec, QCodeOption option)
        {
            // Unset CRC or IrCrc.None ends the check; only IrBit.In1 together with IrCrc.Half is
            // reported, and an unset interrupt value never equals In1.
            if (!option.IsOptionSet(OptionId.QOP_RX_IR_CRC)) return;
            var crc = (IrCrc)option.GetValue(OptionId.QOP_RX_IR_CRC);
            if (crc == IrCrc.None) return;
            var irbit = option.GetValue(OptionId.QOP_INTERRUPT_INFRARED);
            if (IrBit.In1.Equals(irbit) && crc == IrCrc.Half)
            {
                ec.Add(option.Locations[OptionId.QOP_RX_IR_CRC], QCodeErrorId.NeedInterruptInfraredAbove8Bit_E, QcTextExtension.QcText(irbit));
            }
        }

        private void validateDeprecated(IErrorCollect ec, QCodeOption option)
        {
            // A pair is warned about only when both options are set; each option gets a warning
            // naming itself first and the other second, so TX_IR_MODE with FAR_IR_MODE gives two
            // warnings.
            var map = new Dictionary<OptionId, OptionId> {
                { OptionId.QOP_TX_IR_MODE, OptionId.QOP_FAR_IR_MODE},
                { OptionId.QOP_RX_IR_MODE, OptionId.QOP_NEAR_IR_MODE},
                };
            foreach (var item in map)
            {
                if (option.IsOptionSet(item.Key) && option.IsOptionSet(item.Value))
                {
                    ec.Add(option.GetOptionLocation(item.Key), QCodeErrorId.DeprecatedOption_W, item.Key.QcText(), item.Value.QcText());
                    ec.Add(option.GetOptionLocation(item.Value), QCodeErrorId.DeprecatedOption_W, item.Value.QcText(), item.Key.QcText());
                }
            }
        }
    }
    class LvdDebounceValidateRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.QOP_LVD_DEBOUNCE)) return;
            int value = (int)option.GetValue(OptionId.QOP_LVD_DEBOUNCE);
            // Bounds are inclusive, so 1000 passes and 1001 is reported; the cast expects the
            // stored value to be a boxed int.
            if (value < 0 || value > 1000)
            {
                ec.Add(option.Locations[OptionId.QOP_LVD_DEBOUNCE], QCodeErrorId.OutOfRange_E, "0 ~ 1000ms");
            }
        }
    }
    /// <summary>
    /// Holds range checks that fit no other rule; only the ramp-down delay is checked.
    /// </summary>
    class MiscValidateRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            rampDownDelay(ec, option);
        }

        void rampDownDelay(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.QOP_RAMP_DOWN_DELAY)) return;
            int value = (int)option.GetValue(OptionId.QOP_RAMP_DOWN_DELAY);
            // The value is in milliseconds, so 500000 is the 500 s named in the message, and
            // 500001 is reported.
            if (value < 0 || value > 500000)
            {
                ec.Add(option.GetOptionLocation(OptionId.QOP_RAMP_DOWN_DELAY), QCodeErrorId.OutOfRange_E, "0 ~ 500s");
            }
        }
    }
    /// <summary>
    /// Compares every set pin option with every other set pin option, then checks that LED and PWM
    /// pins support their function on the body's mask ROM.
    /// </summary>
    class OptionPinValidator : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            var ids = new[] { OptionId.QOP_LED_PIN,
                              OptionId.QOP_OUTPUT_BUZZ,
                              OptionId.QOP_OUTPUT_PWM,
                              OptionId.QOP_INPUT_USER_SYMBOL,
                              OptionId.QOP_INPUT_VOICE,
                              OptionId.QOP_INPUT_POWERLINE_CLASSIC,
                              OptionId.QOP_INPUT_POWERLINE_EXTENDED,
                              OptionId.QOP_TX,
                              OptionId.QOP_RX};
            foreach (var item in ids)
            {
                if (option.IsOptionSet(item))
                {
                    // Each pair is visited from both sides, so one conflict is reported at both
                    // options: LED_PIN on port P0 and OUTPUT_PWM on a pin of P0 give
                    // PinNameIsResolved at OUTPUT_PWM and PortNameIsResolved at LED_PIN.
                    var targets = ids.Where(o => o != item);
                    foreach (var other in targets)
                    {
                        if (option.IsOptionSet(other))
                        {
                            var value = option.GetValue(item);
                            var other_value = option.GetValue(other);
                            if ((value != null) && (other_value != null))
                            {
                                // A whole port conflicts with any pin on that port, and two equal
                                // ports conflict; two pin values are not compared here.
                                if ((value is MicronPort) && (other_value is PinName))
                                {
                                    var port = (MicronPort)value;
                                    var pin = other_value as PinName;
                                    if (pin.Port == port)
                                    {
                                        ec.Add(option.GetOptionLocation(other), QCodeErrorId.PinNameIsResolved_E, pin);
                                    }
                                }
                                else if ((value is PinName) && (other_value is MicronPort))
                                {
                                    var port = (MicronPort)other_value;
                                    var pin = value as PinName;
                                    if (pin.Port == port)
                                    {
                                        ec.Add(option.GetOptionLocation(other), QCodeErrorId.PortNameIsResolved_E, port);
                                    }
                                }
                                else if ((value is MicronPort) && (other_value is MicronPort))
                                {
                                    var port = (MicronPort)value;
                                    var other_port = (MicronPort)other_value;
                                    if (port == other_port)
                                    {
                                        ec.Add(option.GetOptionLocation(other), QCodeErrorId.PortNameIsResolved_E, other_port);
                                    }
                                }
                            }
                        }
                    }
                    // Only PinName values go on to the pin function check; a port value stops
                    // here.
                    var name = option.GetValue(item) as PinName;
                    if (name == null) continue;
                    // Without a body option Body is the unknown body, which is no mask ROM; such a
                    // body and an unknown pin are skipped rather than reported.
                    var rom = option.Body as IMicronMaskRom;
                    if (rom == null) continue;
                    // The pin is looked up by its port and feet; a null result is skipped.
                    var micronPin = rom.GetPin(name.Port, name.Feet);
                    if (micronPin == null) continue;
                    // Only LED_PIN and OUTPUT_PWM carry a pin function requirement, exact power
                    // level and PWM respectively; the other options pass.
                    switch (item)
                    {
                        case OptionId.QOP_LED_PIN:
                            if (!micronPin.Supports(MicronPinFunction.ExactPowerLevel))
                            {
                                ec.Add(option.GetOptionLocation(item), QCodeErrorId.OptionNotSupportedByPin_E, item.QcText(), name);
                            }
                            break;
                        case OptionId.QOP_OUTPUT_PWM:
                            if (!micronPin.Supports(MicronPinFunction.Pwm))
                            {
                                ec.Add(option.GetOptionLocation(item), QCodeErrorId.OptionNotSupportedByPin_E, item.QcText(), name);
                            }
                            break;
                        default: break;
                    }
                }
            }
        }
    }
}
