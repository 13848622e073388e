/*
 * Models a read into up to four target operands and emits it as one firmware command.
 * collectInformation registers each set operand and marks the program as using IR receive.
 * validate checks that the irr option permits receiving and that each operand is a register or
 * decimal number within the bit limit set by irbit. codegen turns operands into page and name
 * pairs in reverse order, then left-pads the list to eight expressions. The NY5AA chip group takes
 * a separate path with another command name and other page and padding expressions.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// IR_RX_REG
    /// </summary>
    internal class StepSystemFunctionReadRx : StepSystemFunction, IUsageRestrictedStep
    {
        /// <summary>
        /// Any of the four operands may stay null; every pass skips null ones, so only the operands
        /// actually set are registered, validated and emitted.
        /// </summary>
        private Operand op0 = null;
        private Operand op1 = null;
        private Operand op2 = null;
        private Operand op3 = null;
        public StepSystemFunctionReadRx()
        {
        }

        public Operand TargetOp0
        {
            get { return op0; }
            set { op0 = value; }
        }

        public Operand TargetOp1
        {
            get { return op1; }
            set { op1 = value; }
        }

        public Operand TargetOp2
        {
            get { return op2; }
            set { op2 = value; }
        }

        public Operand TargetOp3
        {
            get { return op3; }
            set { op3 = value; }
        }

        /// <summary>
        /// Registers each non-null operand with the operand service, then always sets hasIrRx, even
        /// when no operand is set.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService ops = provider.GetService<IOperandService>();
            var cfgs = provider.GetService<IProgramConfig>();
            if (op0 != null)
            {
                ops.findOperand(op0);
            }
            if (op1 != null)
            {
                ops.findOperand(op1);
            }
            if (op2 != null)
            {
                ops.findOperand(op2);
            }
            if (op3 != null)
            {
                ops.findOperand(op3);
            }
            cfgs.hasIrRx = true;
        }

        /// <summary>
        /// Reports C0206 when receive is not enabled, then validates each operand and applies the
        /// type and bit-width rule to the non-null ones.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService options = provider.GetService<IOptionService>();
            IOperandService operands = provider.GetService<IOperandService>();

            // If the irr option is not set, the mode stays Disable and C0206 is reported.
            IR irMode = IR.Disable;
            if (options.IsOptionSet(OptionId.irr))
            {
                irMode = (IR)options.GetValue(OptionId.irr);
            }
            // irbit is read without an IsOptionSet check, unlike irr.
            IrBit irBit = (IrBit)options.GetValue(OptionId.irbit);

            if ((irMode == IR.Disable) || (irMode == IR.Tx))
            {
                ec.Add(Location, QCodeErrorId.C0206);
            }
            if (op0 != null)
            {
                operands.validateOperand(ec, op0);
            }
            if (op1 != null)
            {
                operands.validateOperand(ec, op1);
            }
            if (op2 != null)
            {
                operands.validateOperand(ec, op2);
            }
            if (op3 != null)
            {
                operands.validateOperand(ec, op3);
            }
            // An irbit value outside the four listed cases keeps the limit at 16. Example:
            // TwoBytes gives 8.
            int maxBits = 16;
            switch (irBit)
            {
                case IrBit.OneByte:
                    maxBits = 4;
                    break;
                case IrBit.TwoBytes:
                    maxBits = 8;
                    break;
                case IrBit.ThreeBytes:
                    maxBits = 12;
                    break;
                case IrBit.FourBytes:
                    maxBits = 16;
                    break;
            }
            // Each operand must be a register reference or a decimal number and fit in maxBits;
            // any violations are added to ec.
            var pr = ParameterRules.OfType(SymbolType.RegisterRef, SymbolType.DecimalNumber)
                .BitsMax(maxBits);
            pr.Apply(new[] { op0, op1, op2, op3 }.Where(o => o != null)).PopulateTo(ec);
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            // NY5AA Series have another API for IR RX
            if (provider.GetService<IOptionService>().ChipGroup == ChipGroup.NY5AA)
            {
                return codegenNY5AA(provider);
            }

            // Operands are appended op3 first and op0 last, so op0's expressions end up at the
            // tail of the argument list.
            List<INyasmExpression> values = new List<INyasmExpression>();
            if (op3 != null)
            {
                values.AddRange(convertRegisterParameters(op3,provider));
            }
            if (op2 != null)
            {
                values.AddRange(convertRegisterParameters(op2, provider));
            }
            if (op1 != null)
            {
                values.AddRange(convertRegisterParameters(op1, provider));
            }
            if (op0 != null)
            {
                values.AddRange(convertRegisterParameters(op0, provider));
            }
            // Padding goes to the front in pairs until at least eight expressions exist. Example:
            // only op0 as a register gives 2 values, so three pairs are prepended for 8 in total.
            // Each operand adds 2 or 4 values, so the count stays even and padding never
            // overshoots. Lists already at 8 or more are left as they are.
            while (values.Count < 8)
            {
                values.InsertRange(0, new INyasmExpression[] { CodegenHelper.AsExpression(4), CodegenHelper.AsExpression(0) });
            }
            return new NyasmCommand("M_QCI_ReadRx", values);
        }

        private Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegenNY5AA(IServiceProvider provider)
        {
            // Same order and padding as codegen, but uses the NY5AA converter, unused-page and
            // unused-RAM padding pairs, and the IR_RX_REG command.
            List<INyasmExpression> values = new List<INyasmExpression>();
            if (op3 != null)
            {
                values.AddRange(convertRegisterParametersNY5AA(op3, provider));
            }
            if (op2 != null)
            {
                values.AddRange(convertRegisterParametersNY5AA(op2, provider));
            }
            if (op1 != null)
            {
                values.AddRange(convertRegisterParametersNY5AA(op1, provider));
            }
            if (op0 != null)
            {
                values.AddRange(convertRegisterParametersNY5AA(op0, provider));
            }
            while (values.Count < 8)
            {
                values.InsertRange(0, new INyasmExpression[] { FirmwareApi.PageNoUsed, FirmwareApi.RamNoUsed });
            }
            return new NyasmCommand("IR_RX_REG", values);
        }

        // OP is register
        // ex Page=ram_page0,ram_emp_addr0,mem8
        // this is an example for 8 bit value
        public IEnumerable<INyasmExpression> convertRegisterParameters(Operand op, IServiceProvider provider)
        {
            // A register reference yields two expressions, its page and its name. A decimal number
            // yields four: the page and name of the registers found by adding "h" and "l" to
            // RegisterValue, high first. Any other type yields an empty list. Example: a register
            // reference r1 on page 2 gives 2, r1.
            IOptionService options = provider.GetService<IOptionService>();
            IRegisterService regservice = provider.GetService<IRegisterService>();
            List<INyasmExpression> values = new List<INyasmExpression>();
            if (op.Type == SymbolType.RegisterRef)
            {
                Register r = regservice.GetRegisterByName(op.RegisterValue);
                values.Add(CodegenHelper.AsExpression(r.Page));
                values.Add(CodegenHelper.AsExpression(op.RegisterValue));
            }
            else if (op.Type == SymbolType.DecimalNumber)
            {
                // Both lookups go through the register service; a register missing under the
                // suffixed name leaves rhigh or rlow null, and reading its Page then throws.
                Register rhigh = regservice.GetRegisterByName(String.Concat(op.RegisterValue, "h"));
                Register rlow = regservice.GetRegisterByName(String.Concat(op.RegisterValue, "l"));
                values.Add(CodegenHelper.AsExpression(rhigh.Page));
                values.Add(CodegenHelper.AsExpression(String.Concat(op.RegisterValue, "h")));
                values.Add(CodegenHelper.AsExpression(rlow.Page));
                values.Add(CodegenHelper.AsExpression(String.Concat(op.RegisterValue, "l")));
            }
            return values;
        }

        /// <summary>
        /// Same mapping as convertRegisterParameters, except page values are built with
        /// AsPageExpression.
        /// </summary>
        public IEnumerable<INyasmExpression> convertRegisterParametersNY5AA(Operand op, IServiceProvider provider)
        {
            IOptionService options = provider.GetService<IOptionService>();
            IRegisterService regservice = provider.GetService<IRegisterService>();
            List<INyasmExpression> values = new List<INyasmExpression>();
            if (op.Type == SymbolType.RegisterRef)
            {
                Register r = regservice.GetRegisterByName(op.RegisterValue);
                values.Add(CodegenHelper.AsPageExpression(r.Page));
                values.Add(CodegenHelper.AsExpression(op.RegisterValue));
            }
            else if (op.Type == SymbolType.DecimalNumber)
            {
                Register rhigh = regservice.GetRegisterByName(String.Concat(op.RegisterValue, "h"));
                Register rlow = regservice.GetRegisterByName(String.Concat(op.RegisterValue, "l"));
                values.Add(CodegenHelper.AsPageExpression(rhigh.Page));
                values.Add(CodegenHelper.AsExpression(String.Concat(op.RegisterValue, "h")));
                values.Add(CodegenHelper.AsPageExpression(rlow.Page));
                values.Add(CodegenHelper.AsExpression(String.Concat(op.RegisterValue, "l")));
            }
            return values;
        }

        /// <summary>
        /// Paths of these kinds may not contain this step.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new PathType[] { PathType.Background, PathType.Environment };
            }
        }
    }
}
