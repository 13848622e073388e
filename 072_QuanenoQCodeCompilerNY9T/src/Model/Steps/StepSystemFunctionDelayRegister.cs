/*
 * Handles a delay step whose length comes from three register operands. collectInformation
 * resolves the registers and adds the over-one-second delay flag for each reachable thread, on top
 * of the base flags. validate requires exactly three REGISTER operands and rejects interrupts.
 * codegen picks a thread-specific delay command and passes each register's page and name as
 * arguments.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    internal class StepSystemFunctionDelayRegister : StepSystemFunctionDelayBase
    {
        /// <summary>
        /// The three register operands. Any may be null until validate, which counts only the
        /// non-null ones against the required three.
        /// </summary>
        private NY9TOperand op1;
        private NY9TOperand op2;
        private NY9TOperand op3;

        public NY9TOperand Op1
        {
            get { return op1; }
            set { op1 = value; }
        }

        public NY9TOperand Op2
        {
            get { return op2; }
            set { op2 = value; }
        }

        public NY9TOperand Op3
        {
            get { return op3; }
            set { op3 = value; }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();
            // Registers are looked up by the operand's register name. This assumes validate
            // passed, since a null operand would fail here.
            var r1 = registerService.GetRegisterByName(op1.RegisterValue);
            var r2 = registerService.GetRegisterByName(op2.RegisterValue);
            var r3 = registerService.GetRegisterByName(op3.RegisterValue);

            // Arguments alternate page and register: page of op1, op1, page of op2, op2, page of
            // op3, op3, six expressions in all.
            NyasmExpressionCollection @params = new NyasmExpressionCollection()
                .Add(
                    CodegenHelper.AsPageExpression(r1.Page),
                    CodegenHelper.AsExpression(op1.RegisterValue),
                    CodegenHelper.AsPageExpression(r2.Page),
                    CodegenHelper.AsExpression(op2.RegisterValue),
                    CodegenHelper.AsPageExpression(r3.Page),
                    CodegenHelper.AsExpression(op3.RegisterValue)
                    );
            // Threads are tested in the order FG, BG1, BG2. A step in none of them throws
            // ArgumentException instead of emitting code.
            if (IsFg)
            {
                return new NyasmCommand("FG_DELAY_R", @params);
            }
            else if (IsBg1)
            {
                return new NyasmCommand("BG1_DELAY_R", @params);
            }
            else if (IsBg2)
            {
                return new NyasmCommand("BG2_DELAY_R", @params);
            }
            throw new ArgumentException("should not reach here");
        }

        public override void collectInformation(IServiceProvider provider)
        {
            // Base collection sets the plain delay and stop flags; this method adds the OVER1S
            // flags for the same set of threads.
            base.collectInformation(provider);
            IProgramConfig programConfig = provider.GetService<IProgramConfig>();
            IOperandService operandService = provider.GetService<IOperandService>();
            if (op1 != null) operandService.findOperand(op1);
            if (op2 != null) operandService.findOperand(op2);
            if (op3 != null) operandService.findOperand(op3);

            if (InSubroutine)
            {
                if (Subroutine.UsedInFg) programConfig.Set(ConfigId.FG_DELAY_OVER1S);
                if (Subroutine.UsedInBg1) programConfig.Set(ConfigId.BG1_DELAY_OVER1S);
                if (Subroutine.UsedInBg2) programConfig.Set(ConfigId.BG2_DELAY_OVER1S);
            }
            if (IsFg) programConfig.Set(ConfigId.FG_DELAY_OVER1S);
            if (IsBg1) programConfig.Set(ConfigId.BG1_DELAY_OVER1S);
            if (IsBg2) programConfig.Set(ConfigId.BG2_DELAY_OVER1S);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOperandService operandService = provider.GetService<IOperandService>();
            base.validate(ec, provider);
            if (op1 != null)
                operandService.validateOperand(ec, op1);
            if (op2 != null)
                operandService.validateOperand(ec, op2);
            if (op3 != null)
                operandService.validateOperand(ec, op3);
            var l = new NY9TOperand[] { op1, op2, op3 };
            // Null operands are filtered out first, so a missing operand shows up as a count error
            // rather than a null dereference. The rule requires three REGISTER-typed operands.
            ParameterRules.Apply(ParameterRules.Count(NY9TParameterRules.OfNY9TType(NY9TSymbolType.REGISTER), 3), l.Where(o => o != null))
                .PopulateTo(ec);
            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.Step_Position_NotAvailalbe, "Delay(ri:rj:rk)");
            }
        }
    }
}
