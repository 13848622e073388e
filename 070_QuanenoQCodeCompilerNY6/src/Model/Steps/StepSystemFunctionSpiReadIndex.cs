/*
 * Models a step that emits M_QCI_ReadSpiIdx with up to eight register-derived arguments. The
 * operand list is created lazily by AddOperands; collectInformation resolves the operands.
 * validate checks SPI support, the F8 option and a 16-bit register limit. It also requires that
 * program config already holds some SPIPLAY flag, which depends on config flags having been
 * collected before validation runs. codegen flattens the operands into page/name pairs and pads
 * the list to eight.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionSpiReadIndex : StepSystemFunction
    {
        /// <summary>
        /// Stays null until AddOperands is first called; every reader handles the null case.
        /// </summary>
        private List<Operand> ops;

        /// <summary>
        /// Repeated calls append, so operands keep the order of all calls combined.
        /// </summary>
        public void AddOperands(IEnumerable<Operand> ops)
        {
            if (this.ops == null)
            {
                this.ops = new List<Operand>();
            }

            this.ops.AddRange(ops);
        }

        /// <summary>
        /// Exposes the operands without allocating the list, returning an empty array while ops is
        /// null.
        /// </summary>
        public IEnumerable<Operand> Operands
        {
            get
            {
                if (ops == null)
                {
                    return new Operand[0];
                }
                return ops;
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var resolver = provider.GetService<IOperandService>();

            if (ops != null)
            {
                ops.ForEach(o =>
                {
                    resolver.FindOperand(o);
                });
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            var options = provider.GetService<IOptionService>();

            if (!options.Body.Supports(Quaneno.Core.HardwareFunction.SPI))
                ec.Add(Location, QCodeErrorId.Base04);
            else if (!options.IsOptionSet(OptionId.F8))
            {
                ec.Add(Location, QCodeErrorId.Opt09, OptionId.F8.QcText());
            }

            // Reports Cfg05 when no SPIPLAY flag is set in program config, meaning the program has
            // no SPI play step that recorded its flags.
            if (!config.IsAnySet(CompositeConfigId.SPIPLAY))
            {
                ec.Add(Location, QCodeErrorId.Cfg05, "SPIPlay");
            }

            if (ops != null)
            {
                // The 16-bit maximum is applied only to Reg and RegPair operands, and only once
                // operands have been added.
                ParameterRules.Apply(
                    ParameterRules.BitsMax(
                        ParameterRules.OfType(
                            SymbolType.Reg,
                            SymbolType.RegPair
                        ),
                        16
                    ),
                    ops
                ).PopulateTo(ec);
            }
        }

        public override Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            var reg = provider.GetService<IRegisterService>();
            var opExprList = new List<INyasmExpression>();
            // Operands yields an empty array when AddOperands was never called, so the
            // arguments are then all padding.
            foreach (var op in Operands)
            {
                // A Reg adds its page and name; a RegPair adds the l-suffixed half, then the
                // h-suffixed half.
                if (op.Type == SymbolType.Reg)
                {
                    var rg = reg.GetRegisterByName(op.RegisterValue);
                    opExprList.AddRange(new[] { rg.Page.AsExpression(), op.RegisterValue.AsExpression() });
                }
                else if (op.Type == SymbolType.RegPair)
                {
                    var hrg = reg.GetRegisterByName(op.RegisterValue + "h");
                    var lrg = reg.GetRegisterByName(op.RegisterValue + "l");
                    opExprList.AddRange(new[] { 
                        lrg.Page.AsExpression(), (op.RegisterValue + "l").AsExpression(),
                        hrg.Page.AsExpression(), (op.RegisterValue + "h").AsExpression()
                    });
                }
            }

            // Pads with unused page/RAM pairs until there are at least 8 expressions. For example,
            // one register pair gives 4, so two pairs are added.
            while (opExprList.Count < 8)
            {
                opExprList.Add(FirmwareApi.RamPageNoUsed);
                opExprList.Add(FirmwareApi.RamNoUsed);
            }

            return new NyasmCommand("M_QCI_ReadSpiIdx", opExprList);
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] { PathType.Comparison, PathType.WaitForMP3, PathType.WaitForMIDI, PathType.WaitForVoice, PathType.NotVoice, PathType.NotMidi, PathType.NotMML, PathType.NotMIDI };
            }
        }
    }
}
