/*
 * Compiles a PWM duty setting given in one of three forms: a list of register operands, a fixed
 * Duty number, or a Percent. Both validate and codegen try the forms in that order, so when
 * several are filled only the first one counts. collectInformation resolves the register operands,
 * validate checks the PWMOUT configuration and the chosen form's limits, and codegen turns that
 * form into the operand list of one M_QCI_PWMDuty command.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Services;
    using Quaneno.QCode.Compiler.Validators;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    class StepSystemFunctionPwmDuty : StepSystemFunction
    {
        /// <summary>
        /// Register operands for the duty, in the order they were added; starts empty and is only
        /// appended to by the two Add methods.
        /// </summary>
        private List<Operand> dutyOps = new System.Collections.Generic.List<Operand>();

        public void AddDutyOperands(IEnumerable<Operand> ops)
        {
            this.dutyOps.AddRange(ops);
        }

        public void AddDutyOperand(Operand op)
        {
            this.dutyOps.Add(op);
        }

        public IEnumerable<Operand> DutyOps
        {
            get
            {
                return this.dutyOps;
            }
        }

        public Operand Duty { get; set; }
        public Operand Percent { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var resolver = provider.GetService<IOperandService>();

            // Each operand is looked up through the operand service; an empty list skips the
            // lookup entirely.
            if (this.dutyOps != null && this.dutyOps.Count > 0)
            {
                this.dutyOps
                    .ForEach(o =>
                    {
                        resolver.FindOperand(o);
                    });
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var programConfigService = provider.GetService<IProgramConfigService>();
            var optionService = provider.GetService<IOptionService>();

            if (!programConfigService.IsAnySet(CompositeConfigId.PWMOUT))
            {
                ec.Add(this.Location, QCodeErrorId._503, "PWMOut");
            }

            // Register form: every operand must be a register or a register pair, 8 bits wide.
            if (this.dutyOps.Count > 0)
            {
                ParameterRules
                    .OfType(SymbolType.REGISTER, SymbolType.REGISTER_PAIR)
                        .Bitwidth(8)
                    .Apply(this.dutyOps)
                    .PopulateTo(ec);
            }
            else
            {
                // Fixed form: Duty may not exceed the PWM_MB1_MAX option; for example, with a
                // maximum of 100, Duty 120 reports _416 carrying 100. The return only leaves the
                // method, since Percent is already excluded by the else-if.
                if (this.Duty != null)
                {
                    if ( this.Duty.NumberValue > (int) optionService.GetValue(OptionId.PWM_MB1_MAX))
                    {
                        ec.Add(this.Location, QCodeErrorId._416,  (int)optionService.GetValue(OptionId.PWM_MB1_MAX));
                    }

                    return;
                }
                else if (this.Percent != null)
                {
                    // Percent form: exactly one number from 0 to 100 inclusive. If no form is set,
                    // only the PWMOUT check has run.
                    ParameterRules
                        .OfType(SymbolType.NUMBER)
                        .ExactOne()
                        .Range(0, 100, "0% ~ 100%")
                        .Apply(this.Percent)
                        .PopulateTo(ec);
                }
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmExpressionCollection expressions = new NyasmExpressionCollection();

            
            if (this.dutyOps != null && this.dutyOps.Count > 0)
            {
                // DutyOps is typed IEnumerable, so this is the LINQ Reverse: the stored list is
                // untouched and operands are emitted last-added first, e.g. A then B added gives
                // B, A.
                foreach (var op in this.DutyOps.Reverse())
                {
                    expressions.Add(op.ToParameters(provider, false));
                }                
            }
            else if (this.Duty != null)
            {
                // Both fixed forms emit four operands: a selector, the value and two RamNoUsed
                // fillers; the selector here is 7 for the Duty form.
                expressions.Add(7.AsExpression());                
                expressions.Add(this.Duty.NumberValue.AsExpression());
                expressions.Add(FirmwareApi.RamNoUsed);
                expressions.Add(FirmwareApi.RamNoUsed);
            }
            else if (this.Percent != null)
            {
                // Same layout as the Duty branch, with selector 6 marking the Percent form.
                expressions.Add(6.AsExpression());                
                expressions.Add(this.Percent.NumberValue.AsExpression());
                expressions.Add(FirmwareApi.RamNoUsed);
                expressions.Add(FirmwareApi.RamNoUsed);
            }

            // With no form set, the command is emitted with an empty operand list.
            return new NyasmCommand("M_QCI_PWMDuty", expressions);
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] {
                    PathType.OSD,
                    PathType.FRAMEOSD, 
                    PathType.HLINEOSD,
                    PathType.FLICKEROSD,
                    PathType.CYCLICOSD,
                    PathType.FG_TIMERB_INT, 
                    PathType.LOUDNESS_FRONT_SERVICE };
            }
        }
    }
}
