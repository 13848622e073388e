/*
 * Generates and checks a conditional jump on the value of a port, read through a per-pin mask.
 * Each of the four pins has a mask, and the X type means the pin is ignored. Codegen reads the
 * port, ANDs it with a bit mask of the compared pins and jumps when the result equals the expected
 * bits. The true path is either a label to jump to or a macro whose steps are expanded inline
 * between generated start and end labels, and the false path follows in both cases. Validation
 * requires a constant port that the selected mask ROM has pins on.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepConditionalPortWithMask : StepConditionalBase
    {
        public Operand Op { get; set; }
        public StepPortMask Pin0Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin1Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin2Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin3Mask { get; set; } = StepPortMask.DEFAULT;

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var optSvc = provider.GetService<IOptionService>();
            var macroSvc = provider.GetService<IMacroService>();

            // Bit n is set for each pin n whose type is not X, so ANDL clears the ignored pins
            // before the compare. Example: Pin0 ONE, Pin2 a non-X type other than ONE, and Pins 1
            // and 3 X give a mask of 5.
            int ior0Mask = 0;
            if (Pin0Mask.Type != PortMaskValueType.X) ior0Mask |= 1;
            if (Pin1Mask.Type != PortMaskValueType.X) ior0Mask |= 2;
            if (Pin2Mask.Type != PortMaskValueType.X) ior0Mask |= 4;
            if (Pin3Mask.Type != PortMaskValueType.X) ior0Mask |= 8;

            // Bit n is set only for pins of type ONE. With the same example the expected value is
            // 1, so the jump is taken when pin 0 reads 1 and pin 2 reads 0, whatever pins 1 and 3
            // hold.
            int iorValue = 0;
            if (Pin0Mask.Type == PortMaskValueType.ONE) iorValue |= 1;
            if (Pin1Mask.Type == PortMaskValueType.ONE) iorValue |= 2;
            if (Pin2Mask.Type == PortMaskValueType.ONE) iorValue |= 4;
            if (Pin3Mask.Type == PortMaskValueType.ONE) iorValue |= 8;

            var result = new NyasmCodeCollection();

            // Micron05 reads the port with MVMA; other families use LOAD_Px, which skips the
            // precharge while the step runs in an interrupt.
            if (optSvc.ChipFamily == ChipFamily.Micron05)
            {
                result.AddCode(
                    new NyasmCommand(AsmCommandNY45.MVMA, Op.PortValue.AsExpression()));
            }
            else
            {
                result.AddCode(
                    new NyasmCommand("LOAD_Px", Op.PortValue.AsExpression(), InInterrupt ? FirmwareApi.NoPrecharge : FirmwareApi.WithPrecharge));
            }
            result.AddCode(new NyasmCommand(AsmCommandNY45.ANDL, ior0Mask.AsExpression()));

            // CAJE compares the masked value with iorValue and jumps to the resolved true-path
            // label when they are equal.
            if (!TruePathIsMacro)
            {
                result.AddCode(
                    new NyasmCommand(AsmCommandNY45.CAJE,
                        iorValue.AsExpression(), TruePathLabel(provider, TruePath.Text).AsExpression()));
            }
            else
            {
                // The id from the shared counter keeps the start and end labels unique when the
                // same macro is expanded more than once.
                int id = Model.Steps.StepIdCounter.GetId();

                var macro = macroSvc.GetMacro(TruePath.Text);

                string start = $"@@MACRO_{TruePath}_START_{id}";
                string end = $"@@MACRO_{TruePath}_END_{id}";

                // The port is read and masked again here. CAJE then jumps into the inlined macro
                // body on a match, and XJMP skips past the body otherwise.
                if (optSvc.ChipFamily == ChipFamily.Micron05)
                {
                    result.AddCode(
                        new NyasmCommand(AsmCommandNY45.MVMA, Op.PortValue.AsExpression()));
                }
                else
                {
                    result.AddCode(
                        new NyasmCommand("LOAD_Px", Op.PortValue.AsExpression()));
                }
                result.AddCode(
                    new NyasmCommand(AsmCommandNY45.ANDL, ior0Mask.AsExpression()),
                    new NyasmCommand(AsmCommandNY45.CAJE,
                        iorValue.AsExpression(), start.AsExpression()),
                    new NyasmCommand(AsmCommandNY45.XJMP, end.AsExpression()),
                    new NyasmLabel(start)
                    );
                // Each macro step generates its own code, in order, between the start and end
                // labels.
                foreach (var step in macro.StepsImpl)
                {
                    result.AddCode(step.codegen(provider));
                }
                result.AddCode(new NyasmLabel(end));
            }

            // The false path is appended after either form, so execution falls through to it when
            // no jump is taken.
            return result.AddCode(codegenFalsePath(provider));
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var opSvc = provider.GetService<IOperandService>();
            var optSvc = provider.GetService<IOptionService>();

            // The operand is resolved through the operand service before its type and port value
            // are read below.
            opSvc.findOperand(Op);

            var pins = (optSvc.Body as IMicronMaskRom).Pins;

            // When the ROM has P3 pins but none on foot 3, and the operand is the constant port
            // P3, Pin3's mask is reset to its default.
            if (pins.Any(p => p.Port == MicronPort.P3) && !pins.Any(p => p.Port == MicronPort.P3 && p.Feet == 3) && (Op.Type == SymbolType.Const && Op.PortValue == MicronPort.P3))
            {
                Pin3Mask = StepPortMask.DEFAULT;
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            // The operand must be a constant; a constant port is also checked against the ports of
            // the ROM's pins.
            ParameterRules.Apply(
                ParameterRules.OfType(SymbolType.Const),
                Op
                ).PopulateTo(ec);

            if (Op.Type == SymbolType.Const)
            {
                var osvc = provider.GetService<IOptionService>();
                var rom = (IMicronMaskRom)osvc.Body;
                if (rom != null)
                {
                    if (!rom.Pins.Any(pin => pin.Port == Op.PortValue))
                    {
                        ec.Add(Op.Location, QCodeErrorId.PortNotAllowed, Op.PortValue.ToString());
                    }
                }
            }

            // Only 0, 1 and X are accepted per pin; H and AX are reported for each pin separately,
            // at that pin's own location.
            if (Pin0Mask.Type == PortMaskValueType.H || Pin0Mask.Type == PortMaskValueType.AX)
            {
                ec.Add(Pin0Mask.Location, QCodeErrorId.PortValueWrong, "0 | 1 | X");
            }
            if (Pin1Mask.Type == PortMaskValueType.H || Pin1Mask.Type == PortMaskValueType.AX)
            {
                ec.Add(Pin1Mask.Location, QCodeErrorId.PortValueWrong, "0 | 1 | X");
            }
            if (Pin2Mask.Type == PortMaskValueType.H || Pin2Mask.Type == PortMaskValueType.AX)
            {
                ec.Add(Pin2Mask.Location, QCodeErrorId.PortValueWrong, "0 | 1 | X");
            }
            if (Pin3Mask.Type == PortMaskValueType.H || Pin3Mask.Type == PortMaskValueType.AX)
            {
                ec.Add(Pin3Mask.Location, QCodeErrorId.PortValueWrong, "0 | 1 | X");
            }
        }
    }
}
