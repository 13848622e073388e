/*
 * PWM output steps. PWMOut drives a pin with a duty taken from registers, a fixed duty value or a
 * percentage, and the Resume and Stop steps act on that output. PWMOut's collectInformation
 * records in IProgramConfig whether the foreground, BG1 or BG2 level uses PWM output. The validate
 * methods of the Resume and Stop steps read those flags and report ErrMissingFunction when none is
 * set, so they depend on the PWMOut steps' collectInformation having run before them. All three
 * steps report ErrUnsupportedChip for the QCI33 chip group and stop validating.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionPwmOut : StepSystemFunction
    {
        /// <summary>
        /// Created on first add. Null and empty are treated alike by DutyOps, validate and codegen.
        /// </summary>
        List<Operand> dutyOps;
        /// <summary>
        /// -1 means no duration was given. Any other value must lie between 16000 and 30000000
        /// microseconds (16 ms to 30 s), and codegen emits it in milliseconds.
        /// </summary>
        public int TimeInUs { get; internal set; } = -1;

        /// <summary>
        /// SMode selects M_QCI_PWMOutS instead of M_QCI_PWMOut in codegen. It can only be set here.
        /// </summary>
        public StepSystemFunctionPwmOut(bool sMode)
        {
            this.SMode = sMode;
        }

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

        /// <summary>
        /// Returns an empty array when nothing was added, so callers can enumerate it without a
        /// null check.
        /// </summary>
        public IEnumerable<Operand> DutyOps { get { if (dutyOps == null) return new Operand[] { }; else return dutyOps; } }

        /// <summary>
        /// Duty sources are taken in a fixed order, in both validate and codegen: duty operands
        /// first, then Duty, then Percent. Only the first one present is checked and emitted.
        /// </summary>
        public Operand Duty { get; set; }
        public Operand Percent { get; set; }
        public bool Loop { get; set; }

        /// <summary>
        /// Exactly one level flag is set: BG1, BG2 or foreground, in that order of checks. The pin
        /// operand is always passed to findOperand, and duty operands are passed only when some
        /// exist.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {

            var pc = provider.GetService<IProgramConfig>();

            if (IsBg1)
            {
                pc.hasBg1PwmOut = true;
            }
            else if (IsBg2)
            {
                pc.hasBg2PwmOut = true;
            }
            else
            {
                pc.hasFgPwmOut = true;
            }

            var ov = provider.GetService<IOperandService>();
            ov.findOperand(PinOp);

            if (dutyOps != null&& dutyOps.Count>0)
            {
                dutyOps.ForEach(o => ov.findOperand(o));
            }

        }

        /// <summary>
        /// The QCI33 check returns at once, so no other error is reported for that chip. A fixed
        /// Duty is compared with the ProgPwmHigh option value, and a Percent must be a Number from
        /// 0 to 100.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var pc = provider.GetService<IProgramConfig>();
            var os = provider.GetService<IOptionService>();
            var ov = provider.GetService<IOperandService>();

            if (os.ChipGroup == ChipGroup.QCI33 )
            {
                ec.Add(this.Location, QCodeErrorId.ErrUnsupportedChip);
                return;
            }

            ParameterRules.Apply(
                ParameterRules.OfType(SymbolType.Bit),
                PinOp
            ).PopulateTo(ec);

            ov.validateOperand(ec, PinOp);

            if (dutyOps != null && dutyOps.Count > 0)
            {
                ParameterRules.Apply(
              ParameterRules.Bitwidth(ParameterRules.OfType(SymbolType.Byte, SymbolType.Word), 8),
              dutyOps
              ).PopulateTo(ec);
            }
            else if (Duty != null)
            {
                if (Duty.NumberValue > (Int32)os.GetValue(OptionId.ProgPwmHigh))
                {
                    ec.Add(this.Location, QCodeErrorId.ErrPwmTooHigh, (Int32)os.GetValue(OptionId.ProgPwmHigh));
                }

            }
            else if (Percent != null)
            {
                ParameterRules.Apply(
                  ParameterRules.Range(ParameterRules.OfType(SymbolType.Number), 0, 100, "0% ~ 100%"),
                  Percent
                  ).PopulateTo(ec);
            }

            if (this.TimeInUs != -1)
            {
                if (this.TimeInUs < 16000 || this.TimeInUs > 30000000)
                {
                    ec.Add(this.Location, QCodeErrorId.ErrOutOfRange, "16ms", "30s");
                }
            }
        }

        /// <summary>
        /// Expression layout: level, pin port, pin feet, then the duty section, then the time. Duty
        /// operands are emitted in reverse order, and a Word sends its high register pair before
        /// the low one.
        /// </summary>
        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            var rs = provider.GetService<IRegisterService>();
            var os = provider.GetService<IOptionService>();

            var exprs = new List<Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmExpression>();

            if (IsBg1)
            {
                exprs.Add(FirmwareApi.BG1);
            }
            else if (IsBg2)
            {
                exprs.Add(FirmwareApi.BG2);
            }
            else
            {
                exprs.Add(FirmwareApi.FG);
            }

            exprs.Add(PinOp.PinValue.Port.AsExpression());
            exprs.Add(PinOp.PinValue.Feet.AsExpression());

            if (dutyOps != null && dutyOps.Count > 0)
            {
                foreach (var dutyOp in this.DutyOps.Reverse())
                {
                    if (dutyOp.Type == SymbolType.Byte)
                    {
                        var reg = rs.GetRegisterByName(dutyOp.RegisterValue);
                        exprs.Add(reg.Page.AsExpression());
                        exprs.Add(dutyOp.RegisterValue.AsExpression());
                    }
                    else if (dutyOp.Type == SymbolType.Word)
                    {
                        var regH = rs.GetRegisterByName(dutyOp.RegisterValue + "h");
                        var regL = rs.GetRegisterByName(dutyOp.RegisterValue + "l");
                        exprs.Add(regH.Page.AsExpression());
                        exprs.Add((dutyOp.RegisterValue + "h").AsExpression());
                        exprs.Add(regL.Page.AsExpression());
                        exprs.Add((dutyOp.RegisterValue + "l").AsExpression());
                    }
                }
            }
            else if (Duty != null)
            {
                // A fixed duty emits a leading code (3 for the QCI14 family or the QCI33 group,
                // otherwise 5), then the value, then two zeros. A percentage uses 2 or 4 instead.
                exprs.Add(os.ChipFamily == ChipFamily.QCI14 || os.ChipGroup == ChipGroup.QCI33 ? (3).AsExpression() : (5).AsExpression());
                exprs.Add((Duty.NumberValue).AsExpression());
                exprs.Add((0).AsExpression());
                exprs.Add((0).AsExpression());
            }
            else if (Percent != null)
            {
                exprs.Add(os.ChipFamily == ChipFamily.QCI14 || os.ChipGroup == ChipGroup.QCI33 ? (2).AsExpression() : (4).AsExpression());
                exprs.Add((Percent.NumberValue).AsExpression());
                exprs.Add((0).AsExpression());
                exprs.Add((0).AsExpression());
            }

            // Loop takes precedence and emits 0. Otherwise TimeInUs is divided by 1000 with
            // integer division: 16500 becomes 16, and 30000000 becomes 30000. With neither set, 16
            // is used.
            if (this.Loop)
            {
                exprs.Add(0.AsExpression());
            }
            else if (this.TimeInUs != -1)
            {
                exprs.Add((this.TimeInUs / 1000).AsExpression());
            }
            else
            {
                exprs.Add((16).AsExpression());
            }


            if (this.SMode)
            {
                return new NyasmCommand("M_QCI_PWMOutS", exprs);
            }

            return new NyasmCommand("M_QCI_PWMOut", exprs);
        }


        /// <summary>
        /// Also used by the Resume and Stop steps: the step is not allowed in any interrupt path or
        /// in StartUp.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths => new[] {
                                PathType.IntFall,
                                PathType.IntRise,
                                PathType.IntHigh,
                                PathType.IntLow,
                                PathType.IntRise2Low,
                                PathType.StartUp
        };
    }

    class StepSystemFunctionResumePWM : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {

        }

        /// <summary>
        /// Requires PWM output at any level. The level of this step is not compared with the level
        /// that has the PWM output.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var os = provider.GetService<IOptionService>();

            if (os.ChipGroup == ChipGroup.QCI33)
            {
                ec.Add(this.Location, QCodeErrorId.ErrUnsupportedChip);
                return;
            }


            var pc = provider.GetService<IProgramConfig>();
            if (!(pc.hasFgPwmOut || pc.hasBg1PwmOut || pc.hasBg2PwmOut))
            {
                ec.Add(this.Location, QCodeErrorId.ErrMissingFunction, "PWMOut");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_ResumePWM");
        }

        protected override IEnumerable<PathType> ForbiddenPaths => new[] {
                                PathType.IntFall,
                                PathType.IntRise,
                                PathType.IntHigh,
                                PathType.IntLow,
                                PathType.IntRise2Low,
                                PathType.StartUp
        };
    }

    class StepSystemFunctionStopPWM : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {

        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var os = provider.GetService<IOptionService>();

            if (os.ChipGroup == ChipGroup.QCI33)
            {
                ec.Add(this.Location, QCodeErrorId.ErrUnsupportedChip);
                return;
            }
            
            var pc = provider.GetService<IProgramConfig>();
            if (!(pc.hasFgPwmOut||pc.hasBg1PwmOut || pc.hasBg2PwmOut))
            {
                ec.Add(this.Location, QCodeErrorId.ErrMissingFunction, "PWMOut");
            }
        }

        /// <summary>
        /// Emits the stop macro with the constant argument 3. Level and pin are not passed.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_StopPWM", 3.AsExpression());
        }

        protected override IEnumerable<PathType> ForbiddenPaths => new[] {
                                PathType.IntFall,
                                PathType.IntRise,
                                PathType.IntHigh,
                                PathType.IntLow,
                                PathType.IntRise2Low,
                                PathType.StartUp
        };
    }
}
