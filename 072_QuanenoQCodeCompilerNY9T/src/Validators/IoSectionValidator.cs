namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    using System;
    using System.Collections.Generic;

    using Quaneno.Core;
    using Quaneno.QCode;
    using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
    using Quaneno.QCode.Compiler.NY9T.Model;
    using Quaneno.QCode.Compiler.Util;
    using Quaneno.QCode.Syntax;

    internal class IoSectionValidator : INY9TValidator
    {
        #region INY9TValidator Members

        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            // Only the per-pin statement form is validated here; any other mapping type returns
            // without checks.
            if (!(prog.IOPinMapping is NY9TIoSetting))
            {
                return;
            }

            var ioSetting = prog.IOPinMapping as NY9TIoSetting;
            // The rules run in list order against the same collector, so errors from every rule
            // accumulate and appear in this order. A rule does not stop the ones after it.
            var rules = new List<IIoValidatorRule>() {
                // #I0-NotExistPin
                new NotExistPinValidateRule(prog.Option.Body as IMicronMaskRom), 

                // #E-SpecialPin
                new ExcludeSpecialPinValidateRule(),

                // #I0-SpecialPinConflict
                new SpecialPinConflictValidateRule(prog),
                
                // #I0-NotSupportTouchkey
                new NotSupportTouchkeyValidateRule(prog),
                
                // #I0-TouchkeyConstraint
                new TouchkeyConstraintValidateRule(prog),

                // #I0-TouchkeyCannotContainOptions
                new TouchkeyCannotContainOptionsValidateRule(),
                
                // #I0-TouchkeyAsGpioOption
                new TouchkeyAsGpioOptionValidateRule(),

                // #I0-NotSupportPwmPin
                new NotSupportPwmPinValidateRule(prog),

                // #I0-NotFixedConstant
                new ConstantDriveValidateRule(prog),

                // #I0-PwmFrameRate
                new PwmFrameRateValidateRule(prog),
            };
            foreach (var rule in rules)
            {
                rule.Apply(ioSetting, ec);
            }
        }

        #endregion

        private ITextLocation getPinLocation(NY9TIoSetting ioSetting, PinName pin)
        {
            var node = this.getPinStatementNode(ioSetting, pin);
            return Location.NO_LOCATION;
        }

        /// <summary>
        /// Statement types are assumed to be laid out consecutively per port, so adding the pin
        /// number to the port's first type gives that pin's type; for example E0 + 3 gives the type
        /// for E3. Ports other than E, Q, R, S, T and U throw.
        /// </summary>
        private IElement getPinStatementNode(NY9TIoSetting ioSetting, PinName pin)
        {
            switch (pin.Port)
            {
                case MicronPort.E:
                    return ioSetting.GetStatementNodes(NY9TIoStatementType.E0 + pin.Feet);
                case MicronPort.Q:
                    return ioSetting.GetStatementNodes(NY9TIoStatementType.Q0 + pin.Feet);
                case MicronPort.R:
                    return ioSetting.GetStatementNodes(NY9TIoStatementType.R0 + pin.Feet);
                case MicronPort.S:
                    return ioSetting.GetStatementNodes(NY9TIoStatementType.S0 + pin.Feet);
                case MicronPort.T:
                    return ioSetting.GetStatementNodes(NY9TIoStatementType.T0 + pin.Feet);
                case MicronPort.U:
                    return ioSetting.GetStatementNodes(NY9TIoStatementType.U0 + pin.Feet);
                default:
                    throw new ArgumentException("unknown port");
            }
        }
    }
}
