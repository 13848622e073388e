/*
 * Two delay steps each turn a delay request into one Nyasm delay command. One takes a constant
 * value and the other takes three register operands. Both follow the step sequence of collecting
 * information, validating into an IErrorCollect and generating code. Both pick the foreground,
 * first-background or second-background form of the command from the path flags. The register
 * form's codegen expects all three operands to be set, while its collectInformation and validate
 * skip any that are missing.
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
    class StepSystemFunctionDelay :
        StepSystemFunctionDelayBase
    {
        private int time;

        public StepSystemFunctionDelay()
        {
        }

        public int Time
        {
            get { return time; }
            set { time = value; }
        }

        #region IProcessor Members
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            // The accepted range is 4 to 15000 inclusive. An out-of-range value is reported but
            // not clamped, so codegen still converts it if it is called.
            if (time < 4 || time > 15000)
            {
                ec.Add(Location, QCodeErrorId.DelayTimeOutOfRange);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            // The emitted argument is the value divided by 4.096 and rounded up. For example, 100
            // gives 24.41 and then 25, and 4 gives 0.98 and then 1.
            INyasmExpression[] exprs = new INyasmExpression[]
                {
                    CodegenHelper.AsExpression((int)Math.Ceiling(time/4.096f))
                };
            // Outside a macro, a step with IsBg false is foreground. A background step with
            // neither IsBg1 nor IsBg2 set falls through to the exception. Inside a macro, the
            // foreground command is the fallback instead.
            if (!InMacro)
            {
                if (IsBg == false)
                    return new NyasmCommand("FG_DELAY", exprs);
                if (IsBg1 == true)
                    return new NyasmCommand("BG1_Delay", exprs);
                if (IsBg2 == true)
                    return new NyasmCommand("BG2_DELAY", exprs);
            }
            else
            {
                if (IsBg1 == true)
                    return new NyasmCommand("BG1_Delay", exprs);
                if (IsBg2 == true)
                    return new NyasmCommand("BG2_DELAY", exprs);
                return new NyasmCommand("FG_DELAY", exprs);
            }

            throw new ArgumentException("should not reach here");
        }
        #endregion

        /// <summary>
        /// Rounds to the nearest step of 4 by adding 0.5 before truncating. For example, 10 gives
        /// 2.5 + 0.5 = 3.0 and then 3. Unlike codegen, it divides by 4.0 rather than 4.096.
        /// </summary>
        internal static void calcArgs(int timeInMs, ref int value)
        {
            value = (int)(timeInMs / 4.0 + 0.5);
        }
    }

    class StepSystemFunctionDelayRegister :
        StepSystemFunctionDelayBase
    {
        private Operand op1;
        private Operand op2;
        private Operand op3;

        public StepSystemFunctionDelayRegister()
        {
        }

        public Operand Op1
        {
            get { return op1; }
            set { op1 = value; }
        }

        public Operand Op2
        {
            get { return op2; }
            set { op2 = value; }
        }

        public Operand Op3
        {
            get { return op3; }
            set { op3 = value; }
        }

        #region IProcessor Members

        /// <summary>
        /// Each operand that is present is handed to the operand service in turn, and missing ones
        /// are skipped.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            IOperandService operandService = provider.GetService<IOperandService>();
            if (op1 != null)
                operandService.findOperand(op1);
            if (op2 != null)
                operandService.findOperand(op2);
            if (op3 != null)
                operandService.findOperand(op3);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            IOperandService operandService = provider.GetService<IOperandService>();
            if (op1 != null)
                operandService.validateOperand(ec, op1);
            if (op2 != null)
                operandService.validateOperand(ec, op2);
            if (op3 != null)
                operandService.validateOperand(ec, op3);

            // Only the non-null operands are checked against the register-type rule, so an absent
            // operand produces no error here.
            ParameterRules.OfType(SymbolType.Register).Apply(new Operand[]{ op1, op2, op3}.Where(o => o != null)).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();
            // All three operands are dereferenced without null checks. Each must be set and must
            // name a register the register service knows by this point.
            Register r1 = registerService.GetRegisterByName(op1.RegisterValue);
            Register r2 = registerService.GetRegisterByName(op2.RegisterValue);
            Register r3 = registerService.GetRegisterByName(op3.RegisterValue);
            // Each operand contributes a page expression followed by its register value. This
            // gives six arguments in the order page1, reg1, page2, reg2, page3, reg3.
            INyasmExpression[] exprs = new INyasmExpression[]
                {
                    CodegenHelper.AsPageExpression(r1.Page),
                    CodegenHelper.AsExpression(op1.RegisterValue),
                    CodegenHelper.AsPageExpression(r2.Page),
                    CodegenHelper.AsExpression(op2.RegisterValue),
                    CodegenHelper.AsPageExpression(r3.Page),
                    CodegenHelper.AsExpression(op3.RegisterValue)
                };
            // Unlike the constant delay, there is no macro branch here: anything not marked as a
            // BG1 or BG2 path emits the foreground command.
            if (IsBg1 == true)
                return new NyasmCommand("BG1_DELAY_R", exprs);
            if (IsBg2 == true)
                return new NyasmCommand("BG2_DELAY_R", exprs);
            return new NyasmCommand("FG_DELAY_R", exprs);
        }

        #endregion
    }
}
