using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    /// <summary>
    /// Validates the IO pin section, where the script asks for pin counts and the allocation
    /// picks the pins: the pin usage and matrix rules, then whether every requested pin was found.
    /// </summary>
    class IoPinSectionValidator : INy6Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            // Only the pin-count form is checked here; the IO section has its own validator.
            var ioinfo = prog.IOPinMapping as NY6IoPinSetting;
            if (ioinfo == null)
                return;

            var rules = new List<IIoPinValidatorRule>
            {
                new PinUsageValidateRule(prog.Context.ServiceProvider),
                new EmptyMatrixValidatorRule(),
            };
            foreach (var rule in rules)
            {
                rule.Apply(ioinfo, ec);
            }

            // Pins left free after the reserved ones, shown in each count-mismatch message.
            var anyPinCount = ioinfo.Pins.Count() - ioinfo.ReservedPins.Count();

            if (ioinfo.RequestedMatrixInputPinCount > 0 && ioinfo.RequestedMatrixOutputPinCount > 0)
            {
                var matrixNode = ioinfo.GetStatementNodes(NY6IoStatementType.IOPIN_MATRIX);
                // The GND scan line counts as one of the requested outputs and has no pin.
                var outputs = ioinfo.RequestedMatrixOutputPinCount - (ioinfo.MatrixUseGnd ? 1 : 0);
                if (ioinfo.RequestedMatrixInputPinCount != ioinfo.Pins.Count(o => o.IsMatrixInput())
                    || outputs != ioinfo.Pins.Count(o => o.IsMatrixOutput()))
                {
                    ec.Add(matrixNode.Location, QCodeErrorId.FillPinsForSomethingOver, anyPinCount, "");
                }
            }

            if (ioinfo.RequestedDirectInputPinCount != ioinfo.DirectInputPins.Count())
            {
                ec.Add(ioinfo.GetStatementNodes(NY6IoStatementType.IOPIN_DIRECT).Location, QCodeErrorId.FillPinsForSomethingOver, anyPinCount, "");
            }
        }
    }
}
