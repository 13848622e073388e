/*
 * Checks a program's NY9T I/O pin mapping in three stages. First it runs a fixed list of pin
 * rules, which report to the given collector. Then it compares the number of user input and output
 * settings with the direct pins available. Last, it checks each pin's input mode against what the
 * program's body supports. The last two stages write to prog.Messages instead of the collector.
 * ConstantDriveValidateRule, also defined here, finds outputs set to constant drive on pins where
 * the body allows it. It works on either setting shape. For the positional shape, it matches the
 * nth setting to the nth pin.
 */
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY9T;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;
using INode = Quaneno.QCode.Syntax.INode;
namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    internal class IoPinSectionValidator : INY9TValidator
    {
        public void Validate(IErrorCollect ec, Model.QCodeProgram prog)
        {
            // Mappings of any other type are not checked at all.
            if (prog.IOPinMapping is NY9TIoPinSetting == false)
                return;
            var setting = prog.IOPinMapping as NY9TIoPinSetting;

            // This is the number of pins left after the reserved ones are taken out.
            var userpinCount = setting.Pins.Count() - setting.ReservedPins.Count();

            // The rules run in list order, and each gets the same setting and collector.
            var ruleList = new List<IIoPinValidatorRule>()
            {
                new SpecialPinConflictValidateRule(prog),
                new NotSupportMatrixValidateRule(),
                new NotSupportPwmPinValidateRule(prog),
                new TouchkeyAsGpioOptionValidateRule(),
                new ConstantDriveValidateRule(prog),
                new PwmFrameRateValidateRule(prog),

            };

            foreach (var rule in ruleList)
                rule.Apply(setting, ec);


            // If the user lists more input settings than there are direct input pins, the message
            // is placed at the IOPIN_DIRECT statement.
            if (setting.UserInputPinSettings.Count() > setting.DirectInputPins.Count())
            {
                prog.Messages.Add(setting.GetStatementNodes(NY9TIoStatementType.IOPIN_DIRECT).Location, QCodeErrorId.I_O_PIN_SHOULD_NOT_LARGER_THEN_NUMBER,  userpinCount , "");
            }

            // The output case is placed at the output-modes statement and passes the direct output
            // pin count as its argument.
            if (setting.UserOutputPinSettings.Count() > setting.DirectOutputPins.Count())
            {
                prog.Messages.Add(setting.GetStatementNodes(NY9TIoStatementType.IOPIN_OUTPUT_MODES).Location, QCodeErrorId.I_O_PIN_SHOULD_NOT_LARGER_THEN_NUMBER, setting.DirectOutputPins.Count(), "");
            }


            // Open-drain input is reported only when the body lacks HardwareFunction.OpenDrain.
            // Pull-down input is reported for every pin that uses it.
            foreach (var pinName in setting.Pins.Select(o => o.Name))
            {
                var pinSetting = setting.SettingOf(pinName);
                if (pinSetting.InputMode == PinInputMode.GPIO_IMODE_OD && !prog.Body.Supports(HardwareFunction.OpenDrain))
                {
                    prog.Messages.Add(InputModeLocationFor(setting, pinName, ReservedWordId.GPIO_IMODE_OD), QCodeErrorId.I_O_PIN_SETTING_IS_NOT_AVAILABLE, "mode" , "i/o:od");       
                }

                if (pinSetting.InputMode == PinInputMode.GPIO_IMODE_PD)
                {
                    prog.Messages.Add(InputModeLocationFor(setting, pinName, ReservedWordId.GPIO_IMODE_PD), QCodeErrorId.I_O_PIN_SETTING_IS_NOT_AVAILABLE, "mode", "i/o:p");       
                }
            }
        }
    
        /// <summary>
        /// Finds the pin's position among the direct input pins. It then looks at the element at
        /// that position in the first array of the input-modes statement and returns the reserved
        /// word there with the given ID, or NO_LOCATION if none matches.
        /// </summary>
        private ITextLocation InputModeLocationFor(NY9TIoPinSetting iopinSetting, PinName pin, ReservedWordId id)
        {
            int pinIndex = iopinSetting.DirectInputPins.ToList().FindIndex(o => o.Name == pin);
                        
            foreach (var token in (iopinSetting.GetStatementNodes(NY9TIoStatementType.IOPIN_INPUT_MODES) as INode).Children.OfType<ArrayExpression>().First().Expressions.ElementAt(pinIndex).Children.OfType<ReservedWordToken>())

                if (token.Id == id)
                    return token.Location;
            return Location.NO_LOCATION;
        }
    }


    /// <summary>
    /// A pin supports constant drive depending on the program's body ID, so the rule keeps the
    /// program from construction.
    /// </summary>
    class ConstantDriveValidateRule : IIoValidatorRule, IIoPinValidatorRule
    {
        private QCodeProgram prog;
        public ConstantDriveValidateRule(QCodeProgram prog)
        {
            this.prog = prog;
        }

 

        public void Apply(NY9TIoSetting setting, IErrorCollect ec)
        {
             // Each failing pin gets two entries: one at its PULL_DOWN word and one at its PULL_UP
             // word.
             Action<PinName> addError = (pinName) =>
             {
                 var pulldownLocation = IoValidateRuleHelper.FindReservedIdLocationOfPinStatement(setting, pinName, ReservedWordId.PULL_DOWN);
                 var pullupLocation = IoValidateRuleHelper.FindReservedIdLocationOfPinStatement(setting, pinName, ReservedWordId.PULL_UP);

                 ec.Add(pulldownLocation, QCodeErrorId.CONSTANT_DRIVE_CANNOT_WORK_WITH_PULLUP_OR_PULLDOWN);
                 ec.Add(pullupLocation, QCodeErrorId.CONSTANT_DRIVE_CANNOT_WORK_WITH_PULLUP_OR_PULLDOWN);
                   
             };

             // Only output pins set to CONSTANT mode are tested.
             foreach (var kvp in setting.Settings.Where(o => o.Item2.ConnectType == PinConnectType.OUTPUT && o.Item2.OutputMode == PinOutputMode.CONSTANT))
             {
                 var pinName = kvp.Item1;
                 if (!pinSupportConstDrive(pinName))
                 {
                     addError(pinName);
                 }
             }
        }

        /// <summary>
        /// This overload has no pin names in its settings, so it pairs them by position. If there
        /// are more settings than pins, ElementAtOrDefault gives null and the extra settings are
        /// skipped.
        /// </summary>
        public void Apply(NY9TIoPinSetting setting, IErrorCollect ec)
        {
            foreach (var kvp in setting.UserInputPinSettings.Select((o, i) => new KeyValuePair<int, NY9TPinIOSetting>(i, o)))
            {
                int index = kvp.Key;
                if (kvp.Value.OutputMode == PinOutputMode.CONSTANT)
                {
                    // For example, the third user input setting is tied to the third direct input
                    // pin, and its error is placed at the OC0 word in the third element of the
                    // input-modes array.
                    var pin = setting.DirectInputPins.ElementAtOrDefault(index);
                    if (pin != null)
                    {
                        if (!pinSupportConstDrive(pin.Name))
                        {
                            var inputmodeLoc = IoPinValidateRuleHelper.FindNthReservedWordInInputSetting(setting, index, ReservedWordId.OC0);
                            ec.Add(inputmodeLoc, QCodeErrorId.CONSTANT_DRIVE_CANNOT_WORK_WITH_PULLUP_OR_PULLDOWN);
                        }
                    }
                }
            }


            foreach (var kvp in setting.UserOutputPinSettings.Select((o, i) => new KeyValuePair<int, NY9TPinIOSetting>(i, o)))
            {
                int index = kvp.Key;
                if (kvp.Value.OutputMode == PinOutputMode.CONSTANT)
                {
                    // The nth output setting is tied to the nth pin, in Pins order, whose usage is
                    // DIRECT_OUTPUT or PWM_OUTPUT.
                    var pin = setting.Pins.Where(o => o.Usage == NY9TSpecialUsage.DIRECT_OUTPUT || o.Usage == NY9TSpecialUsage.PWM_OUTPUT).ElementAtOrDefault(index);
                    if (pin != null)
                    {
                        if (!pinSupportConstDrive(pin.Name))
                        {
                            var outputmodeLoc = IoPinValidateRuleHelper.FindNthReservedWordInOutputSetting(setting, index, ReservedWordId.OC0);
                            ec.Add(outputmodeLoc, QCodeErrorId.CONSTANT_DRIVE_CANNOT_WORK_WITH_PULLUP_OR_PULLDOWN);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The answer depends on the body ID and, for some bodies, on the pin. ID89EX025 and
        /// ID89EX030 allow no pin. ID89EX020 allows only pin 2 of P40. ID89NX020 allows pins 1 to 3
        /// of P40, because &amp;&amp; binds before ||, so P40.3 passes and P41.2 fails.
        /// </summary>
        private bool pinSupportConstDrive(PinName pin)
        {
            if (prog.Body.Id == MaskRomId.ID89EX025 || prog.Body.Id == MaskRomId.ID89EX030)
                return false;
            else if (prog.Body.Id == MaskRomId.ID89EX020  && pin != PinName.Get(MicronPort.P40, 2))
                return false;
            else if (prog.Body.Id == MaskRomId.ID89NX020 && (pin.Port != MicronPort.P40 || pin.Feet != 1 && pin.Feet != 2 && pin.Feet != 3))
                return false;
            // Any other body ID allows every pin.
            return true;
        }
    }

}
