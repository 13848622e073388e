/*
 * Checks the NY45 IO pin section of a program and records problems in the error collector,
 * returning at once unless the program's pin mapping is an NY45IoPinSetting. It runs the pin-usage
 * and empty-matrix rules, then compares the requested matrix and direct-input counts, and the
 * lengths of the mode lists, with the pins actually assigned. A per-pin pass then checks input
 * modes and pull-high resistor options against the chip family. Errors point at the statement that
 * caused them: the matrix, direct or mode statement as a whole, or, through InputModeLocationFor
 * and OutputModeLocationFor, the exact reserved word in a pin's mode entry.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Processors.Validators.IoRules;
using Quaneno.QCode.Syntax;
using System.Collections.Generic;
using System.Linq;
using INode = Quaneno.QCode.Syntax.INode;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    class IoPinSectionValidator : INy45Validator
    {
        #region INy45Validator 멤버

        public void Validate(IErrorCollect ec, QCodeProgramOld prog)
        {
            if (prog.IOPinMapping is NY45IoPinSetting == false) return;

            var iopinSetting = prog.IOPinMapping as NY45IoPinSetting;
            // Rules run in the order added and each reports its own errors into ec; the count
            // checks below run whatever the rules report.
            List<IIoPinValidatorRule> validators = new List<IIoPinValidatorRule>();
            validators.Add(new PinUsageValidateRule(prog.Context.ServiceProvider));
            validators.Add(new EmptyMatrixValidatorRule());

            foreach (IIoPinValidatorRule validator in validators)
            {
                validator.Apply(iopinSetting, ec);
            }

            // Pins minus reserved pins, used only as an argument of the INVALID_MATRIX_PIN_COUNT
            // messages; 20 pins with 4 reserved gives 16.
            int availablePinCount = iopinSetting.Pins.Count() - iopinSetting.ReservedPins.Count();
            // Matrix checks run only when both matrix input and output counts are requested; a
            // count of 0 on either side skips all of them.
            if (iopinSetting.RequestedMatrixInputPinCount > 0 && iopinSetting.RequestedMatrixOutputPinCount > 0)
            {
                if (prog.Option.Body.Series == ChipSeries.NY4AMB)
                {
                    checkMatrixNY4A();
                }
                else
                {
                    checkMatrix(ec, iopinSetting);
                }

                if (iopinSetting.RequestedMatrixInputPinCount != iopinSetting.Pins.Count(o => o.IsMatrixInput()))
                {
                    ec.Add(iopinSetting.GetStatementNodes(NY45IoStatementType.IOPIN_MATRIX).Location,
                            QCodeErrorId.INVALID_MATRIX_PIN_COUNT, availablePinCount, "");
                }

                // With MatrixUseGnd the expected number of matrix output pins is one less than
                // requested, so 4 requested must match 3 pins; without it 4 must match 4. && binds
                // tighter than ||, so each line is one complete case.
                if (iopinSetting.MatrixUseGnd && iopinSetting.RequestedMatrixOutputPinCount - 1 != iopinSetting.Pins.Count(o => o.IsMatrixOutput()) ||
                    iopinSetting.MatrixUseGnd == false && iopinSetting.RequestedMatrixOutputPinCount != iopinSetting.Pins.Count(o => o.IsMatrixOutput()))
                {
                    ec.Add(iopinSetting.GetStatementNodes(NY45IoStatementType.IOPIN_MATRIX).Location,
                        QCodeErrorId.INVALID_MATRIX_PIN_COUNT, availablePinCount, "");
                }
            }

            //direct input
            if (iopinSetting.RequestedDirectInputPinCount != iopinSetting.DirectInputPins.Count())
            {
                ec.Add(iopinSetting.GetStatementNodes(NY45IoStatementType.IOPIN_DIRECT).Location,
                        QCodeErrorId.INVALID_MATRIX_PIN_COUNT, availablePinCount, "");
            }

            // A mode list longer than the pins it describes is an error; a shorter list passes
            // this check.
            if (iopinSetting.UserOutputPinSettings.Count() > iopinSetting.OutputPins.Count())
            {
                ec.Add(iopinSetting.GetStatementNodes(NY45IoStatementType.IOPIN_OUTPUT_MODES).Location,
                    QCodeErrorId.INVALID_OUTPUT_MODE_PIN_COUNT);
            }

            if (iopinSetting.UserInputPinSettings.Count() > iopinSetting.DirectInputPins.Count())
            {
                ec.Add(iopinSetting.GetStatementNodes(NY45IoStatementType.IOPIN_INPUT_MODES).Location,
                    QCodeErrorId.INVALID_INPUT_MODE_PIN_COUNT);
            }

            foreach (var pin in iopinSetting.Pins.Select(o => o.Name))
            {
                PinIOSetting setting = iopinSetting.SettingOf(pin);
                // NY2 parts may use PULL_DOWN_CMOS only when the body supports the CMOS hardware
                // function.
                if (prog.Option.ChipFamily == ChipFamily.NY2 && setting.InputMode == PinInputMode.PULL_DOWN_CMOS && prog.Body.Supports(HardwareFunction.CMOS) == false)
                {
                    prog.Messages.Add(InputModeLocationFor(iopinSetting, pin, ReservedWordId.PULL_DOWN_CMOS), QCodeErrorId.UNSUPPORTED_CMOS);
                }

                // A pull-high resistor value is accepted only on NY3; the error points at the
                // PH_370K or PH_80K word, and any value other than Ohm370K is looked up as PH_80K.
                if (setting.PullHighResistSetted && prog.Body.Family != ChipFamily.NY3)
                                ec.Add(InputModeLocationFor(iopinSetting, pin, setting.PullHighResist == PullHighR.Ohm370K ? ReservedWordId.PH_370K : ReservedWordId.PH_80K), QCodeErrorId.UNSUPPORTED_PULL_HIGH_RESIST);


                if (prog.Body.Family == ChipFamily.NY3)
                {
                    // NY3 inputs allow only NoPull and PullUp; other modes get
                    // UNSUPPORTED_INPUT_CONFIG at the offending keyword, or at NO_LOCATION when
                    // the mode is none of the three in the switch.
                    if (setting.Mode == PinMode.Input && setting.InputMode != PinInputMode.NoPull &&
                        setting.InputMode != PinInputMode.PullUp)
                    {
                        ITextLocation location = Location.NO_LOCATION;
                        switch (setting.InputMode)
                        {
                            case PinInputMode.PULL_DOWN_CMOS:
                                location = InputModeLocationFor(iopinSetting, pin, ReservedWordId.PULL_DOWN_CMOS);
                                break;
                            case PinInputMode.BOTTOM_WAKEUP:
                                location = InputModeLocationFor(iopinSetting, pin, ReservedWordId.BOTTOM_WAKEUP);
                                break;
                            case PinInputMode.PULL_DOWN_NMOS:
                                location = InputModeLocationFor(iopinSetting, pin, ReservedWordId.PULL_DOWN_NMOS);
                                break;
                        }
                        ec.Add(location, QCodeErrorId.UNSUPPORTED_INPUT_CONFIG);
                    }

                    // On NY3, PULL_DOWN_CMOS and PullUp pins also may not carry a resistor value,
                    // even though the family check above lets NY3 through.
                    if (setting.InputMode == PinInputMode.PULL_DOWN_CMOS ||
                        setting.InputMode == PinInputMode.PullUp)
                    {
                        if (setting.PullHighResistSetted)
                                ec.Add(InputModeLocationFor(iopinSetting, pin, setting.PullHighResist == PullHighR.Ohm370K ? ReservedWordId.PH_370K : ReservedWordId.PH_80K), QCodeErrorId.UNSUPPORTED_PULL_HIGH_RESIST_FOR_INPUT);
                    }

                    // An NY3 output pin must declare an output mode; None is reported at the
                    // NO_OUT word of its output-mode entry.
                    if (setting.Mode == PinMode.Output && setting.OutputMode == PinOutputMode.None)
                    {
                        ec.Add(OutputModeLocationFor(iopinSetting, pin, ReservedWordId.NO_OUT), QCodeErrorId.INVALID_OUTPUT_MODE);
                    }
                }
            }
        }

        private void checkMatrixNY4A()
        {
            
        }

        /// <summary>
        /// If any second part of a matrix entry is on PortBOut, every second part must be on PortB
        /// or PortBOut and no non-GND first part may be on those ports; otherwise every second part
        /// must be on port None and every non-GND first part must have a port. The else-if chains
        /// add at most one INCOMPATIBLE_MATRIX_OPTION per call.
        /// </summary>
        private void checkMatrix(IErrorCollect ec, NY45IoPinSetting iopinSetting)
        {
            // Validate GND mark + Port 0, 1
            if (iopinSetting.MatrixPins.Any(o => o.Item2.Port == MicronPort.PortBOut))
            {
                if (iopinSetting.MatrixPins.Any(o => o.Item2.Port != MicronPort.PortB && o.Item2.Port != MicronPort.PortBOut))
                {
                    ec.Add(iopinSetting.GetStatementNodes(NY45IoStatementType.IOPIN_MATRIX).Location, QCodeErrorId.INCOMPATIBLE_MATRIX_OPTION);
                }
                else if (iopinSetting.MatrixPins.Any(o => o.Item1 != PinName.GND && (o.Item1.Port == MicronPort.PortB || o.Item1.Port == MicronPort.PortBOut)))
                {
                    ec.Add(iopinSetting.GetStatementNodes(NY45IoStatementType.IOPIN_MATRIX).Location, QCodeErrorId.INCOMPATIBLE_MATRIX_OPTION);
                }
            }
            else
            {
                if (iopinSetting.MatrixPins.Any(o => o.Item2.Port != MicronPort.None))
                {
                    ec.Add(iopinSetting.GetStatementNodes(NY45IoStatementType.IOPIN_MATRIX).Location, QCodeErrorId.INCOMPATIBLE_MATRIX_OPTION);
                }
                else if (iopinSetting.MatrixPins.Any(o => o.Item1 != PinName.GND && o.Item1.Port == MicronPort.None))
                {
                    ec.Add(iopinSetting.GetStatementNodes(NY45IoStatementType.IOPIN_MATRIX).Location, QCodeErrorId.INCOMPATIBLE_MATRIX_OPTION);
                }
            }
        }

        /// <summary>
        /// Finds pin's position in DirectInputPins, takes that element of the first array in the
        /// IOPIN_INPUT_MODES statement, and returns the location of the first reserved word there
        /// with the given id, or NO_LOCATION if none matches. The pin must be a direct input:
        /// FindIndex gives -1 otherwise and ElementAt then throws.
        /// </summary>
        private ITextLocation InputModeLocationFor(NY45IoPinSetting iopinSetting, PinName pin, ReservedWordId id)
        {
            int index = iopinSetting.DirectInputPins.ToList().FindIndex(o => o.Name == pin);
            List<ReservedWordToken> tokens = (iopinSetting.GetStatementNodes(NY45IoStatementType.IOPIN_INPUT_MODES) as INode)
                                                .Children.OfType<ArrayExpression>().First()
                                                .Expressions.ElementAt(index).Children.OfType<PrimitiveExpression>().Select(o => o.InnerToken)
                                                .OfType<ReservedWordToken>().ToList();

            foreach (var token in tokens)
            {
                if (token.Id == id) return token.Location;
            }

            return Location.NO_LOCATION;
        }

        /// <summary>
        /// Same lookup over OutputPins and the IOPIN_OUTPUT_MODES statement, but when the word
        /// isn't found it returns the statement's own location rather than NO_LOCATION.
        /// </summary>
        private ITextLocation OutputModeLocationFor(NY45IoPinSetting iopinSetting, PinName pin, ReservedWordId id)
        {
            int index = iopinSetting.OutputPins.ToList().FindIndex(o => o.Name == pin);

            INode iopinOutputModes = iopinSetting.GetStatementNodes(NY45IoStatementType.IOPIN_OUTPUT_MODES) as INode;

            List<ReservedWordToken> tokens = iopinOutputModes.Children.OfType<ArrayExpression>().First().Expressions.ElementAt(index).Children.OfType<PrimitiveExpression>().Select(o => o.InnerToken)
                                                .OfType<ReservedWordToken>().ToList();

            foreach (var token in tokens)
            {
                if (token.Id == id) return token.Location;
            }

            return iopinOutputModes.Location;
        }

        #endregion
    }
}
