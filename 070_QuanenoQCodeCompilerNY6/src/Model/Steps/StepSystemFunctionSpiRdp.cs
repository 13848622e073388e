/*
 * Models a step that emits the M_QCI_SpiRdp macro with target registers as page/name arguments.
 * validate requires SPI support and the F8 option set to On, which is stricter than the play
 * steps. It also applies an 8-bit width rule to register targets. codegen emits targets in reverse
 * order of addition; with no targets it emits two placeholder page/RAM pairs.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionSpiRdp : StepSystemFunction
    {
        /// <summary>
        /// Targets are kept in the order AddTarget supplied them. AddTarget(a, b) is emitted as b's
        /// expressions, then a's.
        /// </summary>
        List<Operand> targetOps = new List<Operand>();

        public void AddTarget(params Operand[] parameters)
        {
            targetOps.AddRange(parameters);
        }

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            var op = serviceProvider.GetService<IOperandService>();
            foreach (var o in targetOps)
                op.FindOperand(o);
        }

        public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
        {
            var options = serviceProvider.GetService<IOptionService>();
            if (!options.Body.Supports(Quaneno.Core.HardwareFunction.SPI))
                ec.Add(Location, QCodeErrorId.Base04);
            else if (!options.IsOptionSet(OptionId.F8) ||
                !Quaneno.Core.OptionSwitch.On.Equals(options.GetValue(OptionId.F8)))
            {
                ec.Add(Location, QCodeErrorId.Opt09, OptionId.F8.QcText());
            }

            // The width rule runs only when targets exist; with no targets the only errors come
            // from the hardware and option checks.
            if (targetOps.Any())
            {
                ParameterRules.Apply(
                    ParameterRules.Bitwidth(
                        ParameterRules.OfType(SymbolType.Reg, SymbolType.RegPair), 8),
                    from o in targetOps select o)
                    .PopulateTo(ec);
            }
        }

        public override Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider serviceProvider)
        {
            var reg = serviceProvider.GetService<IRegisterService>();
            var ops = new List<INyasmExpression>();
            if (targetOps.Any())
            {
                // A Reg adds its page and name; a RegPair adds the l-suffixed half, then the
                // h-suffixed half. There is no padding here, so the argument count depends on the
                // targets.
                foreach (var op in targetOps.AsEnumerable().Reverse())
                {
                    if (op.Type == SymbolType.Reg)
                    {
                        Register r = reg.GetRegisterByName(op.RegisterValue);
                        ops.Add(r.Page.AsExpression());
                        ops.Add(op.RegisterValue.AsExpression());
                    }
                    else if (op.Type == SymbolType.RegPair)
                    {
                        Register hp = reg.GetRegisterByName(op.RegisterValue + "h");
                        Register lp = reg.GetRegisterByName(op.RegisterValue + "l");

                        ops.Add(lp.Page.AsExpression());
                        ops.Add((op.RegisterValue + "l").AsExpression());
                        ops.Add(hp.Page.AsExpression());
                        ops.Add((op.RegisterValue + "h").AsExpression());
                    }
                }
            }
            else
            {
                // Two placeholder page/RAM pairs stand in for the targets when none were added.
                ops.Add(FirmwareApi.RamPageNoUsed);
                ops.Add(FirmwareApi.RamNoUsed);
                ops.Add(FirmwareApi.RamPageNoUsed);
                ops.Add(FirmwareApi.RamNoUsed);
            }

            return new NyasmCommand("M_QCI_SpiRdp", ops);
        }
    }
}
