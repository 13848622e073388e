/*
 * Runs the NY9T pin-level I/O checks on a program whose pin mapping is an NY9TIoSetting. Validate
 * builds a fixed list of rule objects, some holding the program or its mask-ROM body, and hands
 * each one the same setting and error collector. Every rule adds its own errors, and no rule's
 * result stops the others from running.
 */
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
            // Programs that use any other pin mapping type get no I/O section checks from this
            // validator.
            if (!(prog.IOPinMapping is NY9TIoSetting))
            {
                return;
            }

            var ioSetting = prog.IOPinMapping as NY9TIoSetting;
            // A new rule list is built on every call, so rules that keep the program in a field
            // never see another program. The rules run in the order listed here, which is also the
            // order their errors are added.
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
            // The loop never stops early: an error from one rule does not keep later rules from
            // reporting.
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
        /// The statement node of the pin's option line; ports outside PORT0 to PORT7 throw.
        /// </summary>
        private IElement getPinStatementNode(NY9TIoSetting ioSetting, PinName pin)
        {
            return ioSetting.GetStatementNodes(pin.GetIoStatementType());
        }
    }
}
