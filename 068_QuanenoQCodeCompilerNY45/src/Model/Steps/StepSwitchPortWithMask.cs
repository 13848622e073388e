/*
 * A switch step that reads a port and dispatches on the pins marked SET, using a flat table.
 * collectInformation resolves the operand and derives the path limit from the masks, so it must
 * run before validate. validate checks the operand, the mask kinds and the path count through the
 * base. renderLoadToAcc loads the port and emits M_SWITCH_MASK with the mask and the base's end
 * label.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepSwitchPortWithMask : StepSwitchBase
    {
        /// <summary>
        /// Set by collectInformation; until then it is 0, and the base validate would flag every
        /// path as over the limit.
        /// </summary>
        private int maxPath;

        protected override bool Over16Paths
        {
            get { return false; }
        }

        public Operand Op { get; set; }

        public StepPortMask Pin0Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin1Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin2Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin3Mask { get; set; } = StepPortMask.DEFAULT;

        protected override int MaxPathCount => maxPath;

        public override void collectInformation(IServiceProvider provider) {
            base.collectInformation(provider);
            Op = provider.GetService<IOperandService>().findOperand(Op);
            // The limit doubles once per SET pin. With no SET pins it is 1, with pins 0 and 2 set
            // it is 4, and with all four set it is 16.
            maxPath = 1;
            if (Pin0Mask.Type == PortMaskValueType.SET) {
                maxPath <<= 1;
            }
            if (Pin1Mask.Type == PortMaskValueType.SET) {
                maxPath <<= 1;
            }
            if (Pin2Mask.Type == PortMaskValueType.SET) {
                maxPath <<= 1;
            }
            if (Pin3Mask.Type == PortMaskValueType.SET) {
                maxPath <<= 1;
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            var optionService = provider.GetService<IOptionService>();
            var operandService = provider.GetService<IOperandService>();
            operandService.validateOperand(ec, Op);
            ParameterRules.Apply(
                    ParameterRules.OfType(SymbolType.PORT),
                    Op)
                .PopulateTo(ec);

            // Pins left as ANY are ignored; any mask kind other than UP or SET is reported with
            // QCDE0379.
            var pins = new[] { Pin3Mask, Pin2Mask, Pin1Mask, Pin0Mask };
            foreach (var pin in pins.Where(mask => mask.Type != PortMaskValueType.ANY)) {
                if (pin.Type != PortMaskValueType.UP &&
                    pin.Type != PortMaskValueType.SET) {
                    ec.Add(pin.Location, QCodeErrorId.QCDE0379, "D | X");
                }
            }

            // For chip group 20481, marking pin 3 of port P3 as SET is rejected with QCDE0132.
            if ((int)optionService.ChipGroup == 20481 && 
                Op.PortValue == MicronPort.P3 && 
                Pin3Mask.Type == PortMaskValueType.SET) {
                ec.Add(Location, QCodeErrorId.QCDE0132);
            }
            base.validate(ec, provider);
        }

        protected override INyasmCode renderLoadToAcc(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();

            // Each SET pin adds its bit: with pins 1 and 3 set, the mask is 0x02 + 0x08 = 0x0A.
            var mask = 0;
            if (Pin0Mask.Type == PortMaskValueType.SET) {
                mask += 0x01;
            }
            if (Pin1Mask.Type == PortMaskValueType.SET) {
                mask += 0x02;
            }
            if (Pin2Mask.Type == PortMaskValueType.SET) {
                mask += 0x04;
            }
            if (Pin3Mask.Type == PortMaskValueType.SET) {
                mask += 0x08;
            }
            var ret = new NyasmCodeCollection();
            // NY5_NC chips read the port with MVMA. Other families use LOAD_Px, with the
            // no-precharge form when the step runs in an interrupt.
            if (optionService.ChipFamily == ChipFamily.NY5_NC) {
                ret.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, CodegenHelper.AsExpression(Op.PortValue)));
            } else {
                ret.AddCode(
                    new NyasmCommand(
                        "LOAD_Px",
                        CodegenHelper.AsExpression(Op.PortValue),
                        InInterrupt ? FirmwareApi.NoPrecharge : FirmwareApi.WithPrecharge)
                );
            }
            ret.AddCode(new NyasmCommand("M_SWITCH_MASK", CodegenHelper.AsExpression(mask), CodegenHelper.AsExpression(EndLabel)));
            return ret;
        }
    }
}
