/*
 * Checks the package read mode options. Read mode may not be On for an OTP body. The input and
 * output pin options each require read mode On and must equal a fixed pin, P0.0 for input and P0.1
 * for output.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using System;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    class PackageTestModeValidateRule : IOptionValidateRule
    {
        readonly IIxbeZoIoInfo pinMapping;
        IServiceProvider provider;
        public PackageTestModeValidateRule(IServiceProvider provider)
        {
            this.provider = provider;
            pinMapping = provider.GetService<IIxbeZoIoInfo>();
        }

        /// <summary>
        /// Built once per rule instance with PinName.Get; the set pin values are compared against
        /// these.
        /// </summary>
        PinName FIXED_INPUT_PIN = PinName.Get(MicronPort.P0, 0);
        PinName FIXED_OUTPUT_PIN = PinName.Get(MicronPort.P0, 1);

        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            // An OTP body with read mode On gets one error and returns, so the pin options are not
            // checked at all in that case.
            if (OptionSwitch.On.Equals(option.GetValue(OptionId.QOP_PACKAGE_READ_MODE)) &&
                option.Body.IsOtp())
            {
                ec.Add(option.Locations[OptionId.QOP_PACKAGE_READ_MODE], QCodeErrorId.OptionNotSupportedByBody_E, OptionId.QOP_PACKAGE_READ_MODE.QcText());
                return;
            }
            if (option.IsOptionSet(OptionId.QOP_INPUT_PACKAGE_READ_MODE))
            {
                // Missing and non-On read mode give the same error, so an input pin set with read
                // mode Off is reported at the input pin option.
                if (!option.IsOptionSet(OptionId.QOP_PACKAGE_READ_MODE) ||
                    !OptionSwitch.On.Equals(option.GetValue(OptionId.QOP_PACKAGE_READ_MODE)))
                {
                    ec.Add(option.GetOptionLocation(OptionId.QOP_INPUT_PACKAGE_READ_MODE), QCodeErrorId.OptionRequiresAnotherOption_E, OptionId.QOP_PACKAGE_READ_MODE.QcText());
                }
                // This check is independent of the one above, so a wrong pin with read mode unset
                // yields two errors on the same option.
                if (option.GetValue(OptionId.QOP_INPUT_PACKAGE_READ_MODE) != FIXED_INPUT_PIN)
                {
                    ec.Add(option.GetOptionLocation(OptionId.QOP_INPUT_PACKAGE_READ_MODE), QCodeErrorId.InvalidInputPinForPackageTestMode_E);
                }
            }
            if (option.IsOptionSet(OptionId.QOP_OUTPUT_PACKAGE_READ_MODE))
            {
                if (!option.IsOptionSet(OptionId.QOP_PACKAGE_READ_MODE) ||
                    !OptionSwitch.On.Equals(option.GetValue(OptionId.QOP_PACKAGE_READ_MODE)))
                {
                    ec.Add(option.GetOptionLocation(OptionId.QOP_OUTPUT_PACKAGE_READ_MODE), QCodeErrorId.OptionRequiresAnotherOption_E, OptionId.QOP_PACKAGE_READ_MODE.QcText());
                }
                if (option.GetValue(OptionId.QOP_OUTPUT_PACKAGE_READ_MODE) != FIXED_OUTPUT_PIN)
                {
                    ec.Add(option.GetOptionLocation(OptionId.QOP_OUTPUT_PACKAGE_READ_MODE), QCodeErrorId.InvalidOutputPinForPackageTestMode_E);
                }
            }
        }
    }
}
