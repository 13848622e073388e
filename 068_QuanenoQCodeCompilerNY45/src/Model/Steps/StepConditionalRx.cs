/*
 * Conditional step that jumps when the received IR data equals or differs from a constant. Codegen
 * chooses a label name for each comparison depending on whether the chip group is Rx, passes the
 * value as the argument and appends the false path. Collection marks that the program uses IR
 * receive. The step is forbidden in both background paths. Validation checks that IR data is
 * configured and that the value fits the configured code width.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepConditionalRx : StepConditionalBase, IUsageRestrictedStep
    {
        public StepConditionalRx() { }

        private ConditionalOpType opType;
        public ConditionalOpType OpType
        {
            get { return opType; }
            set { opType = value; }
        }

        private int value;
        public int Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var optionSvc = provider.GetService<IOptionService>();

            var result = new NyasmCodeCollection();

            // An OpType other than Equ or Neq adds no body, in either chip branch, so only the
            // false path is emitted.
            if (optionSvc.ChipGroup == ChipGroup.Rx)
            {
                if (OpType == ConditionalOpType.Equ)
                {
                    result.AddCode(
                        codegenBody(provider, "Rx_E_Data_Label", false, CodegenHelper.AsExpression(Value)));
                }
                else if (OpType == ConditionalOpType.Neq)
                {
                    result.AddCode(
                        codegenBody(provider, "Rx_NE_Data_Label", false, CodegenHelper.AsExpression(Value)));
                }
            }
            else
            {
                if (OpType == ConditionalOpType.Equ)
                {
                    result.AddCode(
                        codegenBody(provider, "M_QCI_JmpRxEquDat", false, CodegenHelper.AsExpression(value)));
                }
                else if (OpType == ConditionalOpType.Neq)
                {
                    result.AddCode(
                        codegenBody(provider, "M_QCI_JmpRxNeqDat", false, CodegenHelper.AsExpression(value)));
                }
            }

            result.AddCode(codegenFalsePath(provider));

            return result;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var c = provider.GetService<IProgramConfig>();
            // Set after the base collection so the shared program config records that IR receive
            // is used.
            c.hasIrRx = true;
        }

        /// <summary>
        /// Lists Bg1 and Bg2 as the path types this step may not appear in.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<PathType> ForbiddenPaths
        {
            get {
                return new[]{ PathType.Bg1, PathType.Bg2 };
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            var opt = provider.GetService<IOptionService>();

            // IrDatUsed counts as Unused when the option is not set; Unused and Both are both
            // reported as IR not used here.
            IR opIrUsage = IR.Unused;
            if (opt.IsOptionSet(OptionId.IrDatUsed))
            {
                opIrUsage = (IR)opt.GetValue(OptionId.IrDatUsed);
            }
                
            IrBit opIrBit = (IrBit)opt.GetValue(OptionId.IR1ptrc);

            if ((opIrUsage == IR.Unused) || (opIrUsage == IR.Both))
            {
                ec.Add(Location, QCodeErrorId.IrNotUsedIn);
            }
            else
            {
                // The allowed range for an n-bit code is 0 to 2^n − 1, that is 0x0F, 0xFF, 0x0FFF
                // or 0xFFFF. Example: with 8-bit codes, 256 and any negative value are reported as
                // too big. Any other IrBit value adds no range check.
                if (opIrBit == IrBit._4Bit)
                {
                    if ((Value < 0x00) || (Value > 0x0F))
                    {
                        ec.Add(Location, QCodeErrorId.Ir4BitCodeTooBig);
                    }
                }
                else if (opIrBit == IrBit._8Bit)
                {
                    if ((Value < 0x00) || (Value > 0xFF))
                    {
                        ec.Add(Location, QCodeErrorId.Ir8BitCodeTooBig);
                    }
                }
                else if (opIrBit == IrBit._12Bit)
                {
                    if ((Value < 0x00) || (Value > 0x0FFF))
                    {
                        ec.Add(Location, QCodeErrorId.Ir12BitCodeTooBig);
                    }
                }
                else if (opIrBit == IrBit._16Bit)
                {
                    if ((Value < 0x00) || (Value > 0xFFFF))
                    {
                        ec.Add(Location, QCodeErrorId.Ir16BitCodeTooBig);
                    }
                }
            }
        }
    }
}
