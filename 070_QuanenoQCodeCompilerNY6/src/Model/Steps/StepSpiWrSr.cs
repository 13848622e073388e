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
    /// <summary>
    /// Emits M_QCI_SpiWRSR. The status value arrives either as one constant or as variable operands
    /// padded toward 4 expressions.
    /// </summary>
    internal class StepSpiWrSr : StepSystemFunction
    {
        /// <summary>
        /// Add parameters in order from high to low.  The function will pad
        /// the parameters if the count is not 4 to get a valid
        /// command string.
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
            if (!option.Body.Supports(HardwareFunction.Spi))
            {
                ec.Add(Location, QCodeErrorId.FunctionCallUnsupported);
            }
            else if (!option.IsOptionSet(OptionId.SPI_EN) || !OptionSwitch.On.Equals(option.GetValue(OptionId.SPI_EN)))
            {
                ec.Add(Location, QCodeErrorId.FunctionNeeds, OptionId.SPI_EN.QcText());
            }

            IOperandService operands = provider.GetService<IOperandService>();
            // Operands are validated one by one before the shared type and 8-bit size rule.
            _opsHighToLow.ForEach(o => operands.ValidateOperand(o));

            // 1) all targets are variables not operands.  Operands can't be written to.
            // 2) constants are less than 8 bits.
            ParameterRules.Apply(ParameterRules.BitsMax(
                ParameterRules.OfType(
                    ParameterRules.Or(
                        ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.Constant))
                    ),
                    SymbolType.Variable,
                    SymbolType.ConstantValue
                ),
                8
            ), _opsHighToLow).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            provider.GetService<IRegisterService>();

            // Data: always 4 ints, or 1 int, as applicable.
            List<INyasmExpression> nyasmPars = new List<INyasmExpression>();

            // "Any"-style optimization cannot apply because this is a 1-byte function,
            // but the system function is written as 4-byte.
            if (_opsHighToLow.Count() == 1 && _opsHighToLow.First().Type == SymbolType.Constant)
            {
                nyasmPars.AddRange(OperandHelper.ToCodegenParameters(_opsHighToLow.First(), provider, 4));
            }
            else
            {
                // Variables are emitted low part first, the reverse of the order they were added.
                foreach (Operand op in _opsHighToLow.Reverse<Operand>())
                {
                    nyasmPars.AddRange(OperandHelper.ToCodegenParameters(op, provider));
                }
                // This adds exactly one filler pair. A single 1-pair variable, for example,
                // becomes 2 + 2 = 4 expressions.
                if (nyasmPars.Count != 4)
                {
                    nyasmPars.Add(FirmwareApi.RamPageNoUsed);
                    nyasmPars.Add(FirmwareApi.RamNoUsed);
                }
            }
            return new NyasmCommand("M_QCI_SpiWRSR", nyasmPars.ToArray());
        }

        private List<Operand> _opsHighToLow = new List<Operand>();
    }
}
