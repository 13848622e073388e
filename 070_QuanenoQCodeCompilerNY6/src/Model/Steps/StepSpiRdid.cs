using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Action;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    /// <summary>
    /// Emits M_QCI_SpiRDID with the ID destination operands expanded to a fixed parameter count.
    /// </summary>
    internal class StepSpiRdid : StepSystemFunction
    {
        /// <summary>
        /// Add operands of this function.  This function's parameters are order insenstive.
        /// </summary>
        /// <param name="ops"></param>
        public void Add(params Operand[] ops)
        {
            // Operands are kept in the order given and are reversed at codegen.
            _opsHighToLow.AddRange(ops);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService service = provider.GetService<IOperandService>();

            foreach (Operand op in _opsHighToLow)
            {
                service.FindOperand(op);
            }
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

            IOperandService service = provider.GetService<IOperandService>();
            // Every operand must resolve to a valid symbol before the type and size rules are
            // applied.
            foreach (Operand op in _opsHighToLow)
            {
                service.ValidateOperand(op);
            }

            // Validate that an address operand:
            //  1) have x an y filled in correctly
            //  2) is a constant or variable.
            //  3) has a valid size.  While a pseudo function validate checks if bits required is <= 24,
            //     the physical space here is fixed to 16 x and 8 y.
            ParameterRules.Apply(ParameterRules.BitsMax(
                ParameterRules.OfType(
                    SymbolType.Variable,
                    SymbolType.ConstantValue
                ),
                24
            ), _opsHighToLow).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmExpressionCollection pars = new NyasmExpressionCollection();

            // The overload taking a count of 6 produces a fixed 6-entry list whatever the number
            // of operands.
            pars.Add(OperandHelper.ToCodegenParameters(_opsHighToLow.Reverse<Operand>(), provider, 6));

            return new NyasmCommand("M_QCI_SpiRDID", pars);
        }

        private List<Operand> _opsHighToLow = new List<Operand>();
    }
}
