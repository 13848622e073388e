/*
 * Sets the PWM duty from one of three sources: a list of register operands, a literal Duty count,
 * or a literal Percent. validate and codegen choose the source in the same order: duty operands
 * first, then Duty, then Percent. A non-empty operand list therefore makes Duty and Percent
 * ignored. Collection only resolves the duty operands, and code generation turns the chosen source
 * into the argument list of one M_QCI_PWMDuty command.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepSystemFunctionPwmDuty : StepSystemFunction
    {
        /// <summary>
        /// Stays null until an Add method runs. Every reader in this class either checks it for
        /// null or goes through DutyOps.
        /// </summary>
        List<Operand> dutyOps;
        public void AddDutyOperands(IEnumerable<Operand> ops)
        {
            if (dutyOps == null) { dutyOps = new List<Operand>(); }
            dutyOps.AddRange(ops);
        }

        public void AddDutyOperand(Operand op)
        {
            if (dutyOps == null) { dutyOps = new List<Operand>(); }
            dutyOps.Add(op);
        }

        public IEnumerable<Operand> DutyOps
        {
            get
            {
                // Yields an empty array instead of null, so callers can enumerate without a null
                // check.
                return (IEnumerable<Operand>)dutyOps ?? new Operand[] { };
            }
        }

        public Operand Duty { get; set; }
        public Operand Percent { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var resolver = provider.GetService<IOperandService>();

            if (dutyOps != null && dutyOps.Count > 0)
            {
                dutyOps.ForEach(o =>
                {
                    resolver.findOperand(o);
                });
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            var optionService = provider.GetService<IOptionService>();

            // An ICVL chip group stops validation here, so no callback or operand errors are added
            // after PWM_NOT_SUPPORT.
            if (optionService.ChipGroup == ChipGroup.ICVL)
            {
                ec.Add(Location, QCodeErrorId.PWM_NOT_SUPPORT);
                return;
            }

            if (!config.hasFgPwmOut && !config.hasBg1PwmOut && !config.hasBg2PwmOut)
            {
                ec.Add(Location, QCodeErrorId.NOT_CALLBACK, "PWMOut");
            }

            if (dutyOps != null && dutyOps.Count > 0)
            {
                // Each duty operand must be a register or double register under an 8-bit width
                // rule. The return skips the Duty and Percent checks, since code generation
                // ignores them when operands exist.
                ParameterRules.Bitwidth(
                        ParameterRules.OfType(SymbolType.VALUE_REG, SymbolType.VALUE_DREG),
                        8
                    ).Apply(dutyOps).PopulateTo(ec);
                return;
            }

            if(Duty != null)
            {
                // A literal duty is capped by the PWMCycle option. With a cycle of 200, a duty of
                // 250 reports MAX_DUTY_TEMPLATE with 200, while exactly 200 passes.
                if (Duty.NumberValue > (int)optionService.GetValue(OptionId.PWMCycle))
                {
                    ec.Add(Duty.Location, QCodeErrorId.MAX_DUTY_TEMPLATE, (int)optionService.GetValue(OptionId.PWMCycle));
                }
            }
            else if(Percent != null)
            {
                // Percent is checked only when Duty is null, and must be a literal from 0 to 100.
                ParameterRules.Range(
                    ParameterRules.OfType(SymbolType.VALUE_VALUE),
                    0, 100, "0% ~ 100%")
                .Apply(Percent).PopulateTo(ec);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            var registerService = provider.GetService<IRegisterService>();

            var paramList = new List<INyasmExpression>();
            if (dutyOps != null && dutyOps.Count > 0)
            {
                // Operands are emitted in reverse order of addition. A register adds its page and
                // name. A double register adds page and name for its "h" half, then for its "l"
                // half. So r1 then d2 yields d2h page, d2h, d2l page, d2l, r1 page, r1. Operands
                // of any other type add nothing.
                foreach (var op in DutyOps.Reverse())
                {
                    if (op.Type == SymbolType.VALUE_REG)
                    {
                        var reg = registerService.GetRegisterByName(op.RegisterValue);
                        paramList.Add(reg.Page.AsExpression());
                        paramList.Add(op.RegisterValue.AsExpression());
                    }
                    else if (op.Type == SymbolType.VALUE_DREG)
                    {
                        var regH = registerService.GetRegisterByName(op.RegisterValue + "h");
                        var regL = registerService.GetRegisterByName(op.RegisterValue + "l");
                        paramList.Add(regH.Page.AsExpression());
                        paramList.Add((op.RegisterValue + "h").AsExpression());
                        paramList.Add(regL.Page.AsExpression());
                        paramList.Add((op.RegisterValue + "l").AsExpression());
                    }
                }

            }
            else if (Duty != null)
            {
                // The leading constant depends on the chip. The A6 family and the ICVL group share
                // one value, all other chips use another, and the Percent branch below makes the
                // same split with its own pair.
                if (optionService.ChipFamily == ChipFamily.A6 || optionService.ChipGroup == ChipGroup.ICVL)
                {
                    paramList.Add(3.AsExpression());
                }
                else
                {
                    paramList.Add(5.AsExpression());
                }
                paramList.Add(Duty.NumberValue.AsExpression());
                paramList.Add(0.AsExpression()); // Templates require 4 params.
                paramList.Add(0.AsExpression()); // Templates require 4 params.
            }
            else if(Percent != null)
            {
                if (optionService.ChipFamily == ChipFamily.A6 || optionService.ChipGroup == ChipGroup.ICVL)
                {
                    paramList.Add(2.AsExpression());
                }
                else
                {
                    paramList.Add(4.AsExpression());
                }
                paramList.Add(Percent.NumberValue.AsExpression());
                paramList.Add(0.AsExpression()); // Templates require 4 params.
                paramList.Add(0.AsExpression()); // Templates require 4 params.
            }

            // If no source is set, paramList stays empty and the command is emitted without
            // arguments.
            var code = new NyasmCommand("M_QCI_PWMDuty", paramList);

            return code;
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new PathType[]{
                    PathType.MENU_FILL_VALUE_DRAW,
                    PathType.MENU_FILL_VALUE_MOUNT,
                    PathType.MENU_FILL_VALUE_UNMOUNT,
                    PathType.MENU_FILL_VALUE_WHEN_INIT,
                    PathType.MENU_FILL_VALUE_WHEN_EXIT,
                    PathType.BUILTIN_FUNCTION };
            }
        }
    }
}
