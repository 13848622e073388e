/*
 * Defines the PWM duty step, which sets a new duty for PWM output in one of three ways: a list of
 * 8-bit duty operands, a raw duty number, or a percentage. collectInformation resolves the duty
 * operands. validate requires PWM output to be configured and then checks only the first form that
 * is present. codegen picks the same form by the same precedence (list, then Duty, then Percent)
 * and emits one M_QCI_PWMDuty command. If none of the three is set, validate adds no duty error
 * and codegen emits the command with no arguments.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionPwmDuty : StepSystemFunction
    {
        #region Context Referenece
        /// <summary>
        /// Created up front, so it is never null; operands keep the order in which they were added,
        /// which callers give from low to high address.
        /// </summary>
        private List<Operand> dutyOps = new List<Operand>();
        #endregion

        /// <summary>
        /// Set duty array
        /// </summary>
        /// <param name="ops">low to high addressed arry</param>
        public void AddDutyOperands(IEnumerable<Operand> ops)
        {
            dutyOps.AddRange(ops);
        }

        public void AddDutyOperand(Operand op)
        {
            dutyOps.Add(op);
        }

        public IEnumerable<Operand> DutyOps { get { return dutyOps; } }

        public Operand Duty { get; set; }

        public Operand Percent { get; set; }

        /// <summary>
        /// Only the duty list needs resolving here; Duty and Percent are used through their
        /// NumberValue and are not looked up.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService operandResolver = provider.GetService<IOperandService>();
            if (dutyOps != null && dutyOps.Count > 0)
            {
                dutyOps.ForEach((o) => { operandResolver.findOperand(o); });
            }
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var prog = provider.GetService<IProgramConfig>();
            IOptionService options = provider.GetService<IOptionService>();
            // The PWM output check runs before and apart from the duty checks, so a step can
            // report both this error and a duty error.
            if (!prog.IsAnySet(CompositeConfigId.PWMOUT))
            {
                ec.Add(Location, QCodeErrorId.Error_PeripheryConfigIsRequired, "PWMOut");
            }
            // The three duty forms are exclusive by precedence: when the list has items, Duty and
            // Percent are neither validated nor emitted, even if they are set.
            if (dutyOps.Count > 0)
            {
                ParameterRules.Apply(
                    ParameterRules.Bitwidth(
                        ParameterRules.OfType(SymbolType.Register, SymbolType.ConstString),
                        8
                    ),
                    dutyOps
                ).PopulateTo(ec);
            }
            else if (Duty != null)
            {
                // Compares against the PWMFREQ option value; for example, with PWMFREQ 1000 and
                // Duty 1200 the error is added and reports 1000 as its argument.
                if (Duty.NumberValue > (int)options.GetValue(OptionId.PWMFREQ))
                {
                    ec.Add(Location, QCodeErrorId.Error_PWMDutyMustBeGTPwmFreq, (int)options.GetValue(OptionId.PWMFREQ));
                }
            }
            else if (Percent != null)
            {
                // Percent must be a single NUMBER operand within 0 to 100; the text "0% ~ 100%" is
                // passed with the range rule.
                ParameterRules.Apply(
                    ParameterRules.Range(
                        ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.NUMBER)),
                        0, 100, "0% ~ 100%"
                ), Percent).PopulateTo(ec);
            }

        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var exp = new NyasmExpressionCollection();
            if (dutyOps != null && dutyOps.Count > 0)
            {
                // The operands are stored low to high and emitted high to low; for example, with
                // [a, b] the parameters of b come before those of a.
                foreach (var op in DutyOps.Reverse())
                {
                    exp.Add(op.ToParameters(provider, false));
                }
            }
            else if (Duty != null)
            {
                // The raw duty form is emitted as the code 3, the duty value, and two unused RAM
                // slots, so it has the same four-slot shape as the percent form below, which uses
                // code 2.
                exp.Add(CodegenHelper.AsExpression(3));
                exp.Add(CodegenHelper.AsExpression(Duty.NumberValue));
                exp.Add(FirmwareApi.RamNoUsed);
                exp.Add(FirmwareApi.RamNoUsed);
            }
            else if (Percent != null)
            {
                exp.Add(CodegenHelper.AsExpression(2));
                exp.Add(CodegenHelper.AsExpression(Percent.NumberValue));
                exp.Add(FirmwareApi.RamNoUsed);
                exp.Add(FirmwareApi.RamNoUsed);
            }
            return new NyasmCommand("M_QCI_PWMDuty", exp);
        }

        /// <summary>
        /// Lists the path types this step may not appear in: BR1 to BR5 and ISR; a new array is
        /// built on each read.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] {
                    PathType.BR1, PathType.BR2, PathType.BR3, PathType.BR4,
                    PathType.BR5, PathType.ISR
                };
            }
        }
    }
}
