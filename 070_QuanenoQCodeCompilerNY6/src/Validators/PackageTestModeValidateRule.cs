/*
 * Checks the package test mode input and output pin options. For each pin option that is set,
 * Validate requires that the package test mode switch is set to Enable and that the pin equals its
 * fixed pin: pin 0 of IOPortA for input and pin 1 for output. The reserved-pin table from
 * INY6IoInfo is fetched once in the constructor. It backs the helpers that tell whether a pin is
 * reserved for reset or for IR transmit.
 */
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Model;
using System;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    /// <summary>
    /// Package Test Mode 驗證邏輯
    /// </summary>
    class PackageTestModeValidateRule : IOptionValidateRule
    {
        /// <summary>
        /// Resolved once at construction, so the provider must already supply INY6IoInfo when the
        /// rule is built.
        /// </summary>
        private readonly INY6IoInfo pinMapping;
        private System.IServiceProvider provider;

        public PackageTestModeValidateRule(IServiceProvider provider)
        {
            this.provider = provider;
            pinMapping = provider.GetService<INY6IoInfo>();   
        }

        /// <summary>
        /// The fixed pins each test option is compared against: pin 0 of IOPortA for input and pin
        /// 1 of IOPortA for output.
        /// </summary>
        private PinName FIXED_INPUT_PIN = PinName.Get(MicronPort.IOPortA, 0);
        private PinName FIXED_OUTPUT_PIN = PinName.Get(MicronPort.IOPortA, 1);


        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if (option.IsOptionSet(OptionId.PackageTestModeInput))
            {
                // A set pin with the switch unset, or set to anything other than Enable, is an
                // error placed on the pin option, and the message names the switch option.
                if (!option.IsOptionSet(OptionId.PackageTestMode) ||
                    !OptionSwitch.Enable.Equals(option.GetValue(OptionId.PackageTestMode)))
                {
                    ec.Add(option.GetOptionLocation(OptionId.PackageTestModeInput),
                               QCodeErrorId.OptionMustBeSetAsOptionBeEnable, OptionId.PackageTestMode.QcText());
                }
                // The fixed-pin comparison is independent of the switch check, so one pin option
                // can receive both errors.
                if (option.GetValue(OptionId.PackageTestModeInput) != FIXED_INPUT_PIN)
                {
                    ec.Add(option.GetOptionLocation(OptionId.PackageTestModeInput), QCodeErrorId.EitherIrRxOrPackageTestInPinMustBeFixed);
                }
            }

            if (option.IsOptionSet(OptionId.PackageTestModeOutput))
            {
                // Applies the same pair of checks as for the input pin, here against the fixed
                // output pin.
                if (!option.IsOptionSet(OptionId.PackageTestMode) ||
                    !OptionSwitch.Enable.Equals(option.GetValue(OptionId.PackageTestMode)))
                {
                    ec.Add(option.GetOptionLocation(OptionId.PackageTestModeOutput),
                               QCodeErrorId.OptionMustBeSetAsOptionBeEnable, OptionId.PackageTestMode.QcText());
                }
                if (option.GetValue(OptionId.PackageTestModeOutput) != FIXED_OUTPUT_PIN)
                {
                    ec.Add(option.GetOptionLocation(OptionId.PackageTestModeOutput), QCodeErrorId.EitherIrTxOrPackageTestOutPinMustBeFixed);
                }
            }
        }

        /// <summary>
        /// Each pin is handled independently. A missing pin is reported at the switch's location,
        /// naming the missing option. A set pin that differs from the one held by Info is reported
        /// at the pin itself, together with its current value.
        /// </summary>
        private void Validate1_TestPin_Has_Set(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.PackageTestModeInput))
            {
                ec.Add(option.GetOptionLocation(OptionId.PackageTestMode),
                          QCodeErrorId.OptionIsNessery, OptionId.PackageTestModeInput.QcText());
            }
            else if (!Info.PackageTestInputPin.Equals(option.GetValue(OptionId.PackageTestModeInput)))
            {
                ec.Add(option.GetOptionLocation(OptionId.PackageTestModeInput), QCodeErrorId.OptionMustBeSet,
                    OptionId.PackageTestModeInput.QcText(), option.GetValue(OptionId.PackageTestModeInput));
            }

            if (!option.IsOptionSet(OptionId.PackageTestModeOutput))
            {
                ec.Add(option.GetOptionLocation(OptionId.PackageTestMode),
                            QCodeErrorId.OptionIsNessery, OptionId.PackageTestModeOutput.QcText());
            }
            else if (!Info.PackageTestOutputPin.Equals(option.GetValue(OptionId.PackageTestModeOutput)))
            {
                ec.Add(option.GetOptionLocation(OptionId.PackageTestModeOutput), QCodeErrorId.OptionMustBeSet,
                    OptionId.PackageTestModeOutput.QcText(), option.GetValue(OptionId.PackageTestModeOutput));
            }
        }

        /// <summary>
        /// An input pin that is reserved for reset is rejected. If an LVD reset pin is also
        /// configured, that option receives a warning as well.
        /// </summary>
        private void Validate2_TestInput(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.PackageTestModeInput)) return;

            PinName pin = option.GetValue(OptionId.PackageTestModeInput) as PinName;
            if (IsResetPin(pin))
            {
                ec.Add(option.GetOptionLocation(OptionId.PackageTestModeInput),
                    QCodeErrorId.EitherIrRxOrPackageTestInPinMustBeFixed);

                if (option.IsOptionSet(OptionId.LvdResetPin))
                {
                    ec.Add(option.GetOptionLocation(OptionId.LvdResetPin),
                        QCodeWarningId.EncounterInvalidPinWhenPackageTestEnable);
                }
            }
        }

        /// <summary>
        /// The output pin is rejected if it is reserved for IR transmit or for reset. For IR
        /// transmit, the warning goes to the IR transmit pin option when it is set, and otherwise
        /// to the IR mode option when that is set. For reset, the warning goes to the LVD reset pin
        /// option when it is set.
        /// </summary>
        private void Validate3_TestOutput(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.PackageTestModeOutput)) return;

            PinName pin = option.GetValue(OptionId.PackageTestModeOutput) as PinName;
            if (IsIR_TX_Pin(pin))
            {
                ec.Add(option.GetOptionLocation(OptionId.PackageTestModeInput),
                    QCodeErrorId.EitherIrTxOrPackageTestOutPinMustBeFixed);

                if (option.IsOptionSet(OptionId.IrTxPin))
                {
                    ec.Add(option.GetOptionLocation(OptionId.IrTxPin),
                                QCodeWarningId.EncounterInvalidPinWhenIrOrPackageTestEnable);
                }
                else if (option.IsOptionSet(OptionId.IrMode))
                {
                    ec.Add(option.GetOptionLocation(OptionId.IrMode),
                                QCodeWarningId.EncounterInvalidPinWhenIrOrPackageTestEnable);
                }
            }

            if (IsResetPin(pin))
            {
                ec.Add(option.GetOptionLocation(OptionId.PackageTestModeInput),
                    QCodeErrorId.EitherIrTxOrPackageTestOutPinMustBeFixed);
                if (option.IsOptionSet(OptionId.LvdResetPin))
                {
                    ec.Add(option.GetOptionLocation(OptionId.LvdResetPin),
                                QCodeWarningId.EncounterInvalidPinWhenIrOrPackageTestEnable);
                }
            }
        }

        /// <summary>
        /// Runs only when both pins are set. Equal pins get the same error at both pin locations.
        /// </summary>
        private void Validate4_TestPinIsDifferent(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.PackageTestModeInput) ||
                !option.IsOptionSet(OptionId.PackageTestModeOutput)) return;

            PinName input = option.GetValue(OptionId.PackageTestModeInput) as PinName;
            PinName output = option.GetValue(OptionId.PackageTestModeOutput) as PinName;
            if (input == output)
            {
                ec.Add(option.GetOptionLocation(OptionId.PackageTestModeInput),
                    QCodeErrorId.PackageTestModeInputMustBeDifferentToOutput);
                ec.Add(option.GetOptionLocation(OptionId.PackageTestModeOutput),
                    QCodeErrorId.PackageTestModeInputMustBeDifferentToOutput);
            }
        }

        /// <summary>
        /// Scans the reserved-pin pairs for one whose pin matches and whose usage is IR_TX. A pin
        /// reserved for a different usage does not count.
        /// </summary>
        private bool IsIR_TX_Pin(PinName pin)
        {
            foreach (var p in pinMapping.ReservedPins)
            {
                if (p.Item2 == pin && p.Item1 == NY6SpecialUsage.IR_TX)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True only when the switch is set and its value equals Enable.
        /// </summary>
        private bool IsPackageTestModeEnable(QCodeOption option)
        {
            return option.IsOptionSet(OptionId.PackageTestMode) &&
                  (OptionSwitch)option.GetValue(OptionId.PackageTestMode) == OptionSwitch.Enable;
        }

        /// <summary>
        /// Performs the same scan as IsIR_TX_Pin, but for the RESET usage.
        /// </summary>
        private bool IsResetPin(PinName pin)
        {
            foreach (var p in pinMapping.ReservedPins)
            {
                if (p.Item2 == pin && p.Item1 == NY6SpecialUsage.RESET)
                    return true;
            }
            return false;
        }
    }
}
