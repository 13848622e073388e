/*
 * Builds the SPI status-register read step: operands passed to Add are looked up in
 * collectInformation and checked in validate, and codegen turns them into the arguments of one
 * M_QCI_SpiRDSR command. Validation checks three things: the target body supports SPI, the SPI_EN
 * option is on, and each operand is an 8-bit variable or constant value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Action;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSpiRdSr : StepSystemFunction
    {
        /// <summary>
        /// Each call appends after any earlier calls, so the list holds operands in the order
        /// passed, which the caller must make high to low.
        /// </summary>
        public void Add(params Operand[] parameters)
        {
            _opsHighToLow.AddRange(parameters);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService operands = provider.GetService<IOperandService>();

            _opsHighToLow.ForEach(o => operands.FindOperand(o));
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();
            // The else-if reports at most one of the two errors: SPI_EN is only checked on bodies
            // that support SPI, and it must be both set and equal to On.
            if (!option.Body.Supports(HardwareFunction.Spi))
            {
                ec.Add(Location, QCodeErrorId.FunctionCallUnsupported);
            }
            else if (!option.IsOptionSet(OptionId.SPI_EN) || !OptionSwitch.On.Equals(option.GetValue(OptionId.SPI_EN)))
            {
                ec.Add(Location, QCodeErrorId.FunctionNeeds, OptionId.SPI_EN.QcText());
            }

            IOperandService operands = provider.GetService<IOperandService>();
            _opsHighToLow.ForEach(o => operands.ValidateOperand(o));

            // 1) all targets are variables not operands.  Operands can't be written to.
            // 2) constants are less than 8 bits.
            ParameterRules.Apply(ParameterRules.BitsMax(
                ParameterRules.OfType(
                    SymbolType.Variable,
                    SymbolType.ConstantValue
                ),
                8
            ), _opsHighToLow).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            provider.GetService<IRegisterService>();

            // Data: always 4 ints.
            List<INyasmExpression> nyasmPars = new List<INyasmExpression>();
            // The explicit type argument selects LINQ's Reverse, which yields a reversed sequence
            // and leaves the field untouched, so arguments are emitted low to high.
            foreach (Operand op in _opsHighToLow.Reverse<Operand>())
            {
                nyasmPars.AddRange(OperandHelper.ToCodegenParameters(op, provider));
            }

            return new NyasmCommand("M_QCI_SpiRDSR", nyasmPars.ToArray());
        }

        /// <summary>
        /// Holds the operands in high-to-low order; validate and codegen both read it in full.
        /// </summary>
        private List<Operand> _opsHighToLow = new List<Operand>();
    }
}
