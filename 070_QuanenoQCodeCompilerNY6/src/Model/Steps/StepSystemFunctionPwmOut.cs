/*
 * Builds a PWM output step for one pin whose duty comes from one of three sources, taken in this
 * order: a list of register or memory operands, a fixed Duty number, or a Percent.
 * collectInformation sets the PWMOUT flag for the step's context and resolves the pin and duty
 * operands. validate applies type and range rules to whichever source is present. codegen lays out
 * the pin, the duty arguments and a time code, then picks the S or plain macro from SMode.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionPwmOut : StepSystemFunction
    {
        /// <summary>
        /// SMode is fixed at construction and only picks the macro name in codegen.
        /// </summary>
        public StepSystemFunctionPwmOut(bool sMode)
        {
            SMode = sMode;
        }

        /// <summary>
        /// Created on the first add. It stays null when no duty operands were given, which DutyOps
        /// hides by returning an empty sequence.
        /// </summary>
        private List<Operand> dutyOps;

        public bool SMode { get; private set; }

        public Operand PinOp { get; set; }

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

        public IEnumerable<Operand> DutyOps
        {
            get
            {
                return dutyOps != null ? dutyOps : Enumerable.Empty<Operand>();
            }
        }

        /// <summary>
        /// Used only when there are no duty operands; it is checked against the PowerFoldBack
        /// option rather than a fixed range.
        /// </summary>
        public Operand Duty { get; set; }

        public Operand Percent { get; set; }

        /// <summary>
        /// Given in microseconds; codegen divides by 1000, so 16000 becomes 16 and 30000000 becomes
        /// 30000.
        /// </summary>
        public Operand TimeInUs { get; internal set; }

        /// <summary>
        /// When true, the loop code is emitted and TimeInUs is ignored.
        /// </summary>
        public bool Loop { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            // At most one flag is set, chosen by context; a step in none of the three contexts
            // sets none.
            if (IsFg)
            {
                config.Set(ConfigId.FG_PWMOUT);
            }
            else if (IsBg1)
            {
                config.Set(ConfigId.BG1_PWMOUT);
            }
            else if (IsBg2)
            {
                config.Set(ConfigId.BG2_PWMOUT);
            }

            var resolver = provider.GetService<IOperandService>();
            resolver.FindOperand(PinOp);

            if (dutyOps != null && dutyOps.Count > 0)
            {
                dutyOps.ForEach(o => resolver.FindOperand(o));
            }
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] { 
                    PathType.Agent,
                    PathType.Person, 
                    PathType.AgentOrPerson, 
                    PathType.AudioRecording,
                    PathType.REMarker,
                    PathType.NormalPath,
                    PathType.Step,
                };
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            var os = provider.GetService<IOptionService>();
            var resolver = provider.GetService<IOperandService>();

            if (PinOp != null)
            {
                ParameterRules.Apply(
                    ParameterRules.OfType(SymbolType.Pin),
                    PinOp)
                    .PopulateTo(ec);

                resolver.ValidateOperand(PinOp);
            }

            // This uses the same precedence as codegen: when duty operands are present, Duty and
            // Percent are not validated even if set.
            if (dutyOps != null && dutyOps.Count > 0)
            {
                // Each duty operand must be a register or a memory access of 8-bit width.
                ParameterRules.Apply(
                    ParameterRules.Bitwidth(
                        ParameterRules.OfType(
                            SymbolType.Register,
                            SymbolType.MemoryAccess),
                        8),
                    dutyOps)
                    .PopulateTo(ec);
            }
            else if (Duty != null)
            {
                // For example, with PowerFoldBack at 80, a Duty of 90 reports OutOfRange with 80
                // as the limit, while 80 itself passes.
                if (Duty.NumberValue > (int)os.GetValue(OptionId.PowerFoldBack))
                {
                    ec.Add(Location, QCodeErrorId.OutOfRange, (int)os.GetValue(OptionId.PowerFoldBack));
                }
            }
            else if (Percent != null)
            {
                ParameterRules.Apply(
                    ParameterRules.Range(
                        ParameterRules.OfType(SymbolType.Number),
                        0, 100, "0% ~ 100%"),
                    Percent)
                    .PopulateTo(ec);
            }

            if (TimeInUs != null)
            {
                // Allowed range is 16000 to 30000000 microseconds, shown to the user as 16ms to
                // 30s.
                ParameterRules.Apply(
                    ParameterRules.Range(
                        ParameterRules.OfType(SymbolType.Number),
                        16000, 30000000, "16ms ~ 30s"),
                    TimeInUs)
                    .PopulateTo(ec);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            List<INyasmExpression> parameters = new List<INyasmExpression>();
            // The arguments start with FBG, the pin's port name and its Feet number.
            parameters.Add(FBG);
            parameters.Add(new NyasmIdentifierExpression(PinOp.PinValue.Port.ToString()));

            parameters.Add(new NyasmNumberExpression(PinOp.PinValue.Feet, 16, 4));

            if (dutyOps != null && dutyOps.Count > 0)
            {
                // Duty operands are emitted last-first, and OperandHelper expands each one into
                // its own parameters.
                foreach (var p in DutyOps.Reverse()) 
                {
                    parameters.AddRange(OperandHelper.ToParameters(p, provider, false));
                }
            }
            else if (Duty != null)
            {
                // A fixed duty takes four slots: the Duty type code, the value and two zeros. The
                // Percent branch uses the same layout.
                parameters.Add(new NyasmNumberExpression((int)PowerFoldBackType.Duty, 16, 4));
                parameters.Add(new NyasmNumberExpression(Duty.NumberValue, 16, 4));
                parameters.Add(new NyasmNumberExpression(0, 16, 4));
                parameters.Add(new NyasmNumberExpression(0, 16, 4));
            }
            else if (Percent != null)
            {
                parameters.Add(new NyasmNumberExpression((int)PowerFoldBackType.Percent, 16, 4));
                parameters.Add(new NyasmNumberExpression(Percent.NumberValue, 16, 4));
                parameters.Add(new NyasmNumberExpression(0, 16, 4));
                parameters.Add(new NyasmNumberExpression(0, 16, 4));
            }

            // Exactly one time argument follows: the loop code, the time in milliseconds, or the
            // normal code.
            if (Loop)
            {
                parameters.Add(new NyasmNumberExpression((int)PowerFoldBackTimeType.Loop, 16, 4));
            }
            else if (TimeInUs != null)
            {
                parameters.Add(new NyasmNumberExpression(TimeInUs.NumberValue / 1000, 16, 4));
            }
            else
            {
                parameters.Add(new NyasmNumberExpression((int)PowerFoldBackTimeType.Normal, 16, 4));
            }

            if (SMode)
            {
                return new NyasmCommand("M_QCI_PWMOutS", parameters.ToArray());
            }
            else
            {
                return new NyasmCommand("M_QCI_PWMOut", parameters.ToArray());
            }
        }
    }
}
