/*
 * Tests selected pins of a port as a conditional step. validate checks that the operand is a port
 * and that each of the four pin masks holds 0, 1 or X. codegen builds a bit mask from the pins set
 * to 1, loads and masks the port, and jumps to the true path when every such pin reads 1. When the
 * true path is a macro, the macro's steps are expanded inline between a unique start label and end
 * label instead.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Validators;
using PineArrowId = Quaneno.Core.MaskRomId;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    internal class StepConditionalPortWithMask : StepConditionalBase
    {
        private NY9TOperand op;

        /// <summary>
        /// Each of the four masks starts as StepPortMask.DEFAULT; validate reports any mask whose
        /// type is None or Invalid.
        /// </summary>
        public StepPortMask Pin0Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin1Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin2Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin3Mask { get; set; } = StepPortMask.DEFAULT;

        public StepConditionalPortWithMask()
        {
        }

        public NY9TOperand Op
        {
            get
            {
                return op;
            }

            set
            {
                op = value;
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService operandService = provider.GetService<IOperandService>();
            IOptionService optionService = provider.GetService<IOptionService>();
            base.collectInformation(provider);
            operandService.findOperand(op);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            IOperandService operandService = provider.GetService<IOperandService>();
            base.validate(ec, provider);
            operandService.validateOperand(ec, op);
            if (op.NY9TType != NY9TSymbolType.PORT)
            {
                ec.Add(Location, QCodeErrorId.Step_argument_Type_Error, NY9TSymbolType.PORT.QcText());
            }
            else
            {
                // A PA064_32 body has an extra rule for FIO_PORT4: pin 3 may only be Invalid or 0,
                // and any other mask there is reported as PA064_32_VA0_Output.
                if (optionService.Body.Id == PineArrowId.PA064_32
                    && op.PortValue == Quaneno.Core.MicronPort.FIO_PORT4
                    && Pin3Mask.Type != PortMaskValueType.Invalid
                    && Pin3Mask.Type != PortMaskValueType.Value0)
                {
                    ec.Add(Location, QCodeErrorId.PA064_32_VA0_Output);
                }
            }

            // The four checks are independent, so each bad mask adds its own error with the same 0
            // | 1 | X hint.
            if (Pin0Mask.Type == PortMaskValueType.None || Pin0Mask.Type == PortMaskValueType.Invalid)
            {
                ec.Add(Location, QCodeErrorId.Step_argument_Type_Error, "0 | 1 | X");
            }
            if (Pin1Mask.Type == PortMaskValueType.None || Pin1Mask.Type == PortMaskValueType.Invalid)
            {
                ec.Add(Location, QCodeErrorId.Step_argument_Type_Error, "0 | 1 | X");
            }
            if (Pin2Mask.Type == PortMaskValueType.None || Pin2Mask.Type == PortMaskValueType.Invalid)
            {
                ec.Add(Location, QCodeErrorId.Step_argument_Type_Error, "0 | 1 | X");
            }
            if (Pin3Mask.Type == PortMaskValueType.None || Pin3Mask.Type == PortMaskValueType.Invalid)
            {
                ec.Add(Location, QCodeErrorId.Step_argument_Type_Error, "0 | 1 | X");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection rtn = new NyasmCodeCollection();
            IOptionService optionService = provider.GetService<IOptionService>();

            // Only pins marked 1 set a bit, pin n contributing 1 << n; 0 and X add nothing.
            // Example: pins 0 and 2 set to 1 and the others 0 or X give mask 1 | 4 = 5.
            int mask = 0;
            if (Pin0Mask.Type == PortMaskValueType.Value1)
            {
                mask |= 1;
            }
            if (Pin1Mask.Type == PortMaskValueType.Value1)
            {
                mask |= 2;
            }
            if (Pin2Mask.Type == PortMaskValueType.Value1)
            {
                mask |= 4;
            }
            if (Pin3Mask.Type == PortMaskValueType.Value1)
            {
                mask |= 8;
            }

            // The port value is loaded and ANDed with the mask, so the result equals the mask
            // exactly when every pin marked 1 is high.
            rtn.AddCode(new NyasmCommand(AsmCommand.MVTA, CodegenHelper.AsExpression(op.PortValue)))
                .AddCode(new NyasmCommand(AsmCommand.ANDL, CodegenHelper.AsExpression(mask)));
            if (!TruePathIsMacro)
            {
                // CAJE gets the mask and the true-path label. With mask 5, a port reading 0111
                // masks to 0101 and matches, while 0110 masks to 0100 and does not.
                rtn.AddCode(new NyasmCommand(AsmCommand.CAJE, new NyasmExpressionCollection()
                    .Add(CodegenHelper.AsExpression(mask)).Add(TruePathLabel(provider, TruePath.Text))));
            }
            else
            {
                // A fresh id keeps the start and end labels unique when the same macro is expanded
                // more than once.
                int id = StepIdCounter.GetId();

                QCodeMacro macro = provider.GetService<IMacroService>().GetMacro(TruePath.Text);
                var startLabel = $"@@MACRO_{TruePath.Text}_START_{id}";
                var endLabel = $"@@MACRO_{TruePath.Text}_END_{id}";
                rtn.AddCode(new NyasmCommand(AsmCommand.MVTA, CodegenHelper.AsExpression(op.PortValue)))
                    .AddCode(new NyasmCommand(AsmCommand.ANDL, CodegenHelper.AsExpression(mask)))
                    .AddCode(new NyasmCommand(AsmCommand.CAJE, CodegenHelper.AsExpression(mask), CodegenHelper.AsExpression(startLabel)))
                    .AddCode(new NyasmCommand(AsmCommand.XJMP, CodegenHelper.AsExpression(endLabel)))
                    .AddCode(new NyasmLabel(startLabel));
                // The macro's steps are generated inline between the two labels; a failed test
                // skips them with XJMP to the end label.
                foreach (var step in macro.Steps)
                {
                    rtn.AddCode(step.codegen(provider));
                }
                rtn.AddCode(new NyasmLabel(endLabel));
            }
            // False-path code is appended after either variant.
            codegenFalsePath(rtn, provider);
            return rtn;
        }
    }
}
