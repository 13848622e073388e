/*
 * Validates the pin setting of a program whose IO mapping is an NY45IoSetting, returning at once
 * for any other mapping. A list of IIoValidatorRule objects, with one extra rule for NY2, is
 * applied first. Then each pin's pull-high resistor option is checked against the chip family, NY2
 * programs are checked for mixed resistor values, and every pin in the pull-high resistor list
 * must exist on the chip body. Errors are located through IoValidateRuleHelper, which finds the
 * reserved word or pin inside the statement that declared it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Processors.Validators.IoRules;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    class IoSectionValidator : INy45Validator
    {
        #region INy45Validator 멤버

        public void Validate(IErrorCollect ec, QCodeProgramOld prog)
        {
            if (prog.IOPinMapping is NY45IoSetting == false) return;
            
            var iopinSetting = prog.IOPinMapping as NY45IoSetting;
            // Rules are applied in list order, each adding its own errors to ec; the checks after
            // them run regardless of what they report.
            List<IIoValidatorRule> validators = new List<IIoValidatorRule>
            {
                new NotExistPinValidateRule(prog.Option.Body as IMicronMaskRom),
                    new InputResistorTypeValidateRule(prog),
                    new PinOptionValidateRule(prog.Option.Body as IMicronMaskRom),
                    new EmptyMatrixValidatorRule(),
                    new PinUsageValidateRule(prog.Context.ServiceProvider),
                    new MatrixInputPinsValidateRule()
            };

            if (prog.Option.ChipFamily == ChipFamily.NY2)                
                validators.Add(new NY5IoSettingValidateRule());

            foreach (IIoValidatorRule validator in validators) validator.Apply(iopinSetting, ec);
            
            foreach (var kv in iopinSetting.Settings)
            {
                PinName pin = kv.Item1;
                PinIOSetting pinSetting = kv.Item2;
                if (prog.Option.ChipFamily == ChipFamily.NY3)
                {
                    // On NY3, PULL_DOWN_CMOS and PullUp pins cannot take a resistor value; any
                    // value other than Ohm370K is located by the PH_80K keyword.
                    if (pinSetting.InputMode == PinInputMode.PULL_DOWN_CMOS ||
                        pinSetting.InputMode == PinInputMode.PullUp)
                    {
                        if (pinSetting.PullHighResistSetted)
                            ec.Add(
                                IoValidateRuleHelper.FindReservedIdLocationOfPinStatement(iopinSetting, pin,
                                    pinSetting.PullHighResist == PullHighR.Ohm370K
                                        ? ReservedWordId.PH_370K
                                        : ReservedWordId.PH_80K),
                                QCodeErrorId.UNSUPPORTED_PULL_HIGH_RESIST_FOR_INPUT);
                    }
                }

                // Any resistor value on a pin outside NY3 and NY2 is rejected, independent of the input
                // mode check above.
                if (pinSetting.PullHighResistSetted && prog.Body.Family != ChipFamily.NY3 &&
                    prog.Option.ChipFamily != ChipFamily.NY2)
                    ec.Add(
                        IoValidateRuleHelper.FindReservedIdLocationOfPinStatement(iopinSetting, pin,
                            pinSetting.PullHighResist == PullHighR.Ohm370K ? ReservedWordId.PH_370K : ReservedWordId.PH_80K),
                        QCodeErrorId.UNSUPPORTED_PULL_HIGH_RESIST);               
            }

            if (prog.Option.ChipFamily == ChipFamily.NY2)
            {
                // Counts distinct resistor values among pins that set one. With one pin at 370K
                // and another at 80K the count is 2, and every pin with a value set is flagged,
                // not only the ones in the minority.
                var phrIoPins =
                    iopinSetting.Settings.Where(o => o.Item2.PullHighResistSetted)
                        .Select(o => o.Item2.PullHighResist)
                        .Distinct()
                        .Count();
                if (phrIoPins > 1)
                {
                    foreach (var setting in iopinSetting.Settings.Where(o => o.Item2.PullHighResistSetted))
                    {
                        PinName pin = setting.Item1;
                        // The error prefers the R370K word in the pin's statement and falls back
                        // to the PH word when R370K is not found.
                        var pinLocation = IoValidateRuleHelper.FindReservedIdLocationOfPinStatement(iopinSetting, pin,
                            ReservedWordId.R370K);
                        var statementLocation = IoValidateRuleHelper.FindReservedIdLocationOfPinStatement(iopinSetting, pin,
                            ReservedWordId.PH);
                        prog.Messages.Add(pinLocation == Location.NO_LOCATION ? statementLocation : pinLocation, QCodeErrorId.CANNOT_USE_SAME_TIME_PULLHIGHRESIST);
                    }
                }
            }
            
            foreach (var pin in iopinSetting.PullHighResistorPins)
            {
                // A pin listed for a pull-high resistor must match a body pin on both Port and
                // Feet; otherwise NOT_CHOOSED_PIN names the pin at its place in the resistor
                // statement.
                if (((IMicronMaskRom)prog.Body).Pins.FirstOrDefault(o => o.Port == pin.Port && o.Feet == pin.Feet) == null)
                {
                    prog.Messages.Add(IoValidateRuleHelper.FindPinLocationOfPhResistorStatement(iopinSetting, pin),
                                    QCodeErrorId.NOT_CHOOSED_PIN, pin);
                }
            }
        }        

        #endregion
    }
}
