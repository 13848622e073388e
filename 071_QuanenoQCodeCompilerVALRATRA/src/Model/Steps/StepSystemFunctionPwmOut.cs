/*
 * Defines the PWM output step, which starts PWM on one port pin with a duty given as an operand
 * list, a raw duty, or a percentage, and with a duration, endless looping, or a default duration.
 * collectInformation records in the program config that PWM output is used in the step's
 * foreground or background context, and resolves the pin and duty operands. validate checks the
 * pin, the duty form chosen by precedence, and the time range. codegen emits the context, the pin,
 * the duty slots and one time slot, as M_QCI_PWMOutS or M_QCI_PWMOut depending on SMode.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionPwmOut : StepSystemFunction
    {
        /// <summary>
        /// SMode is fixed at construction and only chooses which command name codegen emits.
        /// </summary>
        public StepSystemFunctionPwmOut(bool sMode)
        {
            this.SMode = sMode;
        }
        public bool SMode { get; private set; }
        #region Context Referenece
        /// <summary>
        /// Stays null until the first add; the DutyOps property returns an empty array in that
        /// case, so readers need not check for null.
        /// </summary>
        private List<Operand> dutyOps;
        #endregion
        public Operand PinOp { get; set; }
        /// <summary>
        /// Set duty array
        /// </summary>
        /// <param name="ops">low to high addressed arry</param>
        public void AddDutyOperands(IEnumerable<Operand> ops)
        {
            if (dutyOps == null)
            {
                dutyOps = new List<Operand>();
            }
            dutyOps.AddRange(ops);
        }

        public void AddDutyOperand(Operand op)
        {
            if (dutyOps == null)
            {
                dutyOps = new List<Operand>();
            }
            dutyOps.Add(op);
        }

        public IEnumerable<Operand> DutyOps { get { if (dutyOps == null) return new Operand[0] { }; return dutyOps; } }

        public Operand Duty { get; set; }

        public Operand Percent { get; set; }

        /// <summary>
        /// Holds the duration in microseconds; codegen turns it into milliseconds. It is ignored
        /// when Loop is true.
        /// </summary>
        public Operand TimeInUs { get; internal set; }
        public Boolean Loop { get; set; } = false;
        public override void collectInformation(IServiceProvider provider)
        {
            var prog = provider.GetService<IProgramConfig>();

            // Only the first true flag is recorded; a step that is in none of the three contexts
            // sets no PWM output config here.
            if (IsFg) { prog.Set(ConfigId.FG_PWMOUT); }
            else if (IsBg1) { prog.Set(ConfigId.BG1_PWMOUT); }
            else if (IsBg2) { prog.Set(ConfigId.BG2_PWMOUT); }

            IOperandService operandResolver = provider.GetService<IOperandService>();
            // PinOp is resolved without a null check, unlike TagOp in other steps.
            operandResolver.findOperand(PinOp);
            if (dutyOps != null && dutyOps.Count > 0)
            {
                dutyOps.ForEach((o) => { operandResolver.findOperand(o); });
            }
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var progConfig = provider.GetService<IProgramConfig>();
            IOptionService options = provider.GetService<IOptionService>();
            IOperandService opResolver = provider.GetService<IOperandService>();

            // PinOp must be a Port symbol; after the type rule, the operand service validates the
            // operand itself.
            if (PinOp != null)
            {
                ParameterRules.Apply(
                    ParameterRules.OfType(SymbolType.Port),
                    PinOp).PopulateTo(ec);
                opResolver.validateOperand(ec, PinOp);
            }

            // The duty forms follow the same precedence as codegen: the list first, then Duty,
            // then Percent.
            if (dutyOps != null && dutyOps.Count > 0)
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
                // Adds an error when Duty exceeds the PWMFREQ option value; for example, Duty 1200
                // with PWMFREQ 1000 reports 1000.
                if (Duty.NumberValue > (int)options.GetValue(OptionId.PWMFREQ))
                {
                    ec.Add(Location, QCodeErrorId.Error_PWMDutyMustBeGTPwmFreq, (int)options.GetValue(OptionId.PWMFREQ));
                }
            }
            else if (Percent != null)
            {
                ParameterRules.Apply(
                    ParameterRules.Range(
                        ParameterRules.OfType(SymbolType.NUMBER),
                        0, 100, "0% ~ 100%"
                ), Percent).PopulateTo(ec);
            }


            if (TimeInUs != null)
            {
                // The bounds are in microseconds: 16000 is 16 ms and 30000000 is 30 s, which
                // matches the label passed with the rule.
                ParameterRules.Apply(
                    ParameterRules.Range(
                        ParameterRules.OfType(SymbolType.NUMBER),
                        16000, 30000000, "16ms ~ 30s"
                ), TimeInUs).PopulateTo(ec);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var exp = new List<INyasmExpression>();
            // The arguments are laid out as the FBG context, the port name, and the pin number,
            // followed by the duty slots and then the time slot.
            exp.Add(this.FBG);
            exp.Add(new NyasmIdentifierExpression(PinOp.PinValue.Port.ToString()));
            exp.Add(new NyasmNumberExpression(PinOp.PinValue.Feet, 16, 4));

            if (dutyOps != null && dutyOps.Count > 0)
            {
                // Duty operands are stored low to high and emitted high to low, and each operand's
                // parameters are spread into the list.
                foreach (var op in DutyOps.Reverse())
                {
                    exp.AddRange(op.ToParameters(provider, false));
                }
            }
            else if (Duty != null)
            {
                // The raw duty form uses code 3 and the percent form below uses code 2; each is
                // followed by its value and two zero slots, giving four duty slots in both cases.
                exp.Add(new NyasmNumberExpression(3, 16, 4));
                exp.Add(new NyasmNumberExpression(Duty.NumberValue, 16, 4));
                exp.Add(new NyasmNumberExpression(0, 16, 4));
                exp.Add(new NyasmNumberExpression(0, 16, 4));
            }
            else if (Percent != null)
            {
                exp.Add(new NyasmNumberExpression(2, 16, 4));
                exp.Add(new NyasmNumberExpression(Percent.NumberValue, 16, 4));
                exp.Add(new NyasmNumberExpression(0, 16, 4));
                exp.Add(new NyasmNumberExpression(0, 16, 4));
            }
            // Loop takes priority and emits 0. Otherwise TimeInUs is divided by 1000 with integer
            // division, so 2500000 gives 2500 and 16999 gives 16. With neither set, the default is
            // 16.
            if (this.Loop)
            {
                exp.Add(new NyasmNumberExpression(0, 16, 4));
            }
            else if (TimeInUs != null)
            {
                exp.Add(new NyasmNumberExpression(TimeInUs.NumberValue / 1000, 16, 4));
            }
            else
            {
                exp.Add(new NyasmNumberExpression(16, 16, 4));
            }
            if (this.SMode)
            {
                return new NyasmCommand("M_QCI_PWMOutS", exp.ToArray());
            }
            else {
                return new NyasmCommand("M_QCI_PWMOut", exp.ToArray());
            }
        }

        /// <summary>
        /// Lists the path types this step may not appear in: BR1 to BR5 and ISR.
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
