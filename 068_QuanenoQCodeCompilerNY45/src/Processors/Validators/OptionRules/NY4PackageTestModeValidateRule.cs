/*
 * Checks the test input and test output pin options independently. For each one that is set, it
 * requires the test mode option to be set to Enable and the pin to equal a fixed pin. The two
 * checks are separate, so one option can get both errors. The constructor reads the pin mapping
 * service from the provider, and Validate reads only the options.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Model;
using System;


namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.OptionRules
{
    class NY4PackageTestModeValidateRule : IOptionValidateRule
    {
        /// <summary>
        /// Shared fixed pins: the test input must be port P0 pin 1 and the test output port P0 pin
        /// 0.
        /// </summary>
        static PinName FIXED_INPUT_PIN = PinName.Get(MicronPort.P0, 1);
        static PinName FIXED_OUTPUT_PIN = PinName.Get(MicronPort.P0, 0);

        readonly INY45IoInfo pinMapping;

        System.IServiceProvider provider;

        public NY4PackageTestModeValidateRule(IServiceProvider provider)
        {
            this.provider = provider;
            pinMapping = provider.GetService<INY45IoInfo>();
        }

        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if (option.IsOptionSet(OptionId.TestInPin))
            {
                // An unset test mode and a test mode set to anything but Enable produce the same
                // error. Equals is called on the enum value so the boxed option value is compared
                // by value.
                if (!option.IsOptionSet(OptionId.TestMode) || !OptionSwitch.Enable.Equals(option.GetValue(OptionId.TestMode)))
                {
                    ec.Add(option.GetOptionLocation(OptionId.TestInPin), QCodeErrorId.OPT_X_NEED_TO_ENABLE_Y, OptionId.TestMode.QcText());
                }

                // The pin check runs even when the test mode error was already added.
                if (option.GetValue(OptionId.TestInPin) != FIXED_INPUT_PIN)
                {
                    ec.Add(option.GetOptionLocation(OptionId.TestInPin), QCodeErrorId.NY4_TI_MUST_USE_P0F1);
                }
            }

            // Mirrors the input pin checks, with the output pin's own error code.
            if (option.IsOptionSet(OptionId.TestOutPin))
            {
                if (!option.IsOptionSet(OptionId.TestMode) || !OptionSwitch.Enable.Equals(option.GetValue(OptionId.TestMode)))
                {
                    ec.Add(option.GetOptionLocation(OptionId.TestOutPin), QCodeErrorId.OPT_X_NEED_TO_ENABLE_Y, OptionId.TestMode.QcText());
                }

                // The same rule applies to the output pin, which must be the fixed P0 pin 0.
                if (option.GetValue(OptionId.TestOutPin) != FIXED_OUTPUT_PIN)
                {
                    ec.Add(option.GetOptionLocation(OptionId.TestOutPin), QCodeErrorId.NY4_TO_MUST_USE_P0F0);
                }
            }
        }
    }
}
