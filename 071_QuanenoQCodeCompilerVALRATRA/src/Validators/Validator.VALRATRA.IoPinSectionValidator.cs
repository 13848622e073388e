/*
 * Checks a program's pin-level I/O declaration, and returns at once unless the mapping is an
 * NY7IoPinSetting. Two shared rules report into the supplied error collector first. The remaining
 * checks add their messages to prog.Messages instead: matrix port consistency, matrix and direct
 * pin counts, and per-pin input modes. InputModeLocationFor maps a pin and a mode keyword back to
 * the keyword's source location for the input-mode messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Syntax;
using INode = Quaneno.QCode.Syntax.INode;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    class IoPinSectionValidator : INy7Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            if (!(prog.IOPinMapping is NY7IoPinSetting))
                return;

            var ioinfo = (prog.IOPinMapping as NY7IoPinSetting);

            // A new PinUsageValidateRule is built on each call, so its per-pin usage table starts
            // empty every time.
            var rules = new List<IIoPinValidatorRule>();
            rules.Add(new PinUsageValidateRule(prog.Context.ServiceProvider));
            rules.Add(new EmptyMatrixValidatorRule());

            foreach (var rule in rules)
            {
                rule.Apply(ioinfo, ec);
            }

            // Pins left after the reserved ones, passed to every count-mismatch message; for
            // example 12 pins with 3 reserved gives 9.
            var anyPinCount = ioinfo.Pins.Count() - ioinfo.ReservedPins.Count();

            // Matrix checks run only when both a matrix input count and a matrix output count were
            // requested; the direct-input count check further down runs either way.
            if (ioinfo.RequestedMatrixInputPinCount > 0 && ioinfo.RequestedMatrixOutputPinCount > 0)
            {
                // Every second element of the matrix pairs must be on port A or have no port, and
                // if none is on port A they must all have no port. When some are on port A, the
                // non-GND first elements must be on a real port other than A; otherwise they need
                // only a real port. Each branch adds at most one MatrixPinsMustBeUsedSamePort
                // message.
                if (ioinfo.MatrixPins.Any(o => o.Item2.Port == MicronPort.A))
                {
                    if (ioinfo.MatrixPins.Any(o => o.Item2.Port != MicronPort.NONE && o.Item2.Port != MicronPort.A))
                    {
                        prog.Messages.Add(ioinfo.GetStatementNodes(NY7IoStatementType.IOPIN_MATRIX).Location,
                                                QCodeErrorId.MatrixPinsMustBeUsedSamePort);
                    }
                    else if (ioinfo.MatrixPins.Any(o => o.Item1 != PinName.GND && (o.Item1.Port == MicronPort.NONE || o.Item1.Port == MicronPort.A)))
                    {
                        prog.Messages.Add(ioinfo.GetStatementNodes(NY7IoStatementType.IOPIN_MATRIX).Location,
                                                QCodeErrorId.MatrixPinsMustBeUsedSamePort);
                    }
                }
                else if (ioinfo.MatrixPins.Any(o => o.Item2.Port != MicronPort.NONE))
                {
                    prog.Messages.Add(ioinfo.GetStatementNodes(NY7IoStatementType.IOPIN_MATRIX).Location,
                                            QCodeErrorId.MatrixPinsMustBeUsedSamePort);
                }
                else if (ioinfo.MatrixPins.Any(o => o.Item1 != PinName.GND && o.Item1.Port == MicronPort.NONE))
                {
                    prog.Messages.Add(ioinfo.GetStatementNodes(NY7IoStatementType.IOPIN_MATRIX).Location,
                                            QCodeErrorId.MatrixPinsMustBeUsedSamePort);
                }

                if (ioinfo.RequestedMatrixInputPinCount != ioinfo.Pins.Count(o => o.IsMatrixInput()))
                {
                    prog.Messages.Add(ioinfo.GetStatementNodes(NY7IoStatementType.IOPIN_MATRIX).Location,
                        QCodeErrorId.FillPinsForSomethingOver, anyPinCount, ""
                        );
                }
                // With MatrixUseGnd set, one fewer output pin is expected than requested: a
                // request for 4 outputs then needs exactly 3 pins reporting IsMatrixOutput.
                if (!ioinfo.MatrixUseGnd && ioinfo.RequestedMatrixOutputPinCount != ioinfo.Pins.Count(o => o.IsMatrixOutput()))
                {
                    prog.Messages.Add(ioinfo.GetStatementNodes(NY7IoStatementType.IOPIN_MATRIX).Location,
                        QCodeErrorId.FillPinsForSomethingOver, anyPinCount, ""
                        );
                }
                else if (ioinfo.MatrixUseGnd && (ioinfo.RequestedMatrixOutputPinCount - 1) != ioinfo.Pins.Count(o => o.IsMatrixOutput()))
                {
                    prog.Messages.Add(ioinfo.GetStatementNodes(NY7IoStatementType.IOPIN_MATRIX).Location,
                        QCodeErrorId.FillPinsForSomethingOver, anyPinCount,""
                        );
                }
            }

            if (ioinfo.RequestedDirectInputPinCount != ioinfo.DirectInputPins.Count())
            {
                prog.Messages.Add(ioinfo.GetStatementNodes(NY7IoStatementType.IOPIN_DIRECT).Location,
                    QCodeErrorId.FillPinsForSomethingOver, anyPinCount, ""
                    );
            }

            // FAST_DEBOUNCE is reported only when the device body lacks
            // HardwareFunction.FAST_DEBOUNCE, while INPUT_PULLDOWN is reported whenever it is set,
            // with no device check.
            foreach (var item in ioinfo.Pins.Select(o => o.Name))
            {
                var setting = ioinfo.SettingOf(item);

                if (setting.InputMode == PinInputMode.INPUT_INTERRUPT_FAST_DEBOUNCE)
                {
                    if (!prog.Body.Supports(HardwareFunction.FAST_DEBOUNCE))
                    {
                        prog.Messages.Add(
                            InputModeLocationFor(ioinfo, item, ReservedWordId.FAST_DEBOUNCE),
                            QCodeErrorId.SomethingNotSupportedInDevice, "mode", "i/o:od");
                    }
                }

                if (setting.InputMode == PinInputMode.INPUT_PULLDOWN)
                {
                    prog.Messages.Add(
                        InputModeLocationFor(ioinfo, item, ReservedWordId.INPUT_PULLDOWN),
                        QCodeErrorId.SomethingNotSupportedInDevice, "mode", "i/o:p");
                }
            }
        }

        /// <summary>
        /// The pin's index in DirectInputPins picks the element at the same index of the first
        /// array in the IOPIN_INPUT_MODES statement, so that array must list modes in
        /// DirectInputPins order. That element's reserved-word tokens are scanned for id: the first
        /// match gives the location, and no match gives Location.NO_LOCATION.
        /// </summary>
        private ITextLocation InputModeLocationFor(NY7IoPinSetting iopinSetting, PinName pin, ReservedWordId id)
        {
            var idx = iopinSetting.DirectInputPins.ToList().FindIndex(o => o.Name == pin);
            var elem = (iopinSetting.GetStatementNodes(NY7IoStatementType.IOPIN_INPUT_MODES) as INode).Children
                .OfType<ArrayExpression>()
                .First()
                .Expressions
                .ElementAt(idx);

            foreach (var tk in (elem as INode).Children.OfType<PrimitiveExpression>().Select(o => o.InnerToken).OfType<ReservedWordToken>())
            {
                if (tk.Id == id)
                {
                    return tk.Location;
                }
            }

            return Location.NO_LOCATION;
        }
    }
}
