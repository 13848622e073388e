/*
 * Builds the SPI data read step, which takes two operand groups: address operands and target
 * operands. Both groups are looked up in collectInformation and validated, then checked with
 * separate rules: addresses may be up to 24 bits and targets up to 8 bits. Codegen emits one
 * M_QCI_SpiRDD command whose argument list holds the address expressions padded to at least 12,
 * followed by the data expressions padded to at least 4. Both groups must be fully added before
 * codegen runs, because padding depends on their final counts.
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
    internal class StepSpiRdd : StepSystemFunction
    {
        /// <summary>
        /// Add parameters in order from high to low.
        /// </summary>
        public void AddAddress(params Operand[] parameters)
        {
            // Appends to the address group; repeated calls extend it, so the full call sequence
            // must run high to low.
            _addrOpsHigh2Low.AddRange(parameters);
        }

        /// <summary>
        /// Add parameters in order from high to low.
        /// </summary>
        public void AddTarget(params Operand[] parameters)
        {
            // Appends to the target group, independent of the address group; repeated calls extend
            // it in the same high-to-low order.
            _targetOpsHigh2Low.AddRange(parameters);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService operands = provider.GetService<IOperandService>();

            _addrOpsHigh2Low.ForEach(o => operands.FindOperand(o));
            _targetOpsHigh2Low.ForEach(o => operands.FindOperand(o));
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
            _addrOpsHigh2Low.ForEach(o => operands.ValidateOperand(o));
            // Both groups are checked here even when the SPI checks above have already reported an
            // error.
            _targetOpsHigh2Low.ForEach(o => operands.ValidateOperand(o));

            // Validate that an address operand:
            //  1) does not have a page/axis
            //  2) is a constant or variable.
            //  3) has a valid size.  While a pseudo function validate checks if bits required is <= 24,
            //     the physical space here is only 16 x and 8 y.
            ParameterRules.Apply(ParameterRules.BitsMax(
                ParameterRules.OfType(
                    ParameterRules.Or(
                        ParameterRules.Max(
                            ParameterRules.ExactOne(
                                ParameterRules.OfType(SymbolType.Constant)),
                                (1 << 24) - 1)
                    ),
                    SymbolType.Variable,
                    SymbolType.ConstantValue
                ),
                24
            ), _addrOpsHigh2Low).PopulateTo(ec);

            // 1) all targets are variables not operands.  Operands can't be written to.
            // 2) constants are less than 8 bits.
            ParameterRules.Apply(ParameterRules.BitsMax(
                ParameterRules.OfType(
                    ParameterRules.Or(
                        ParameterRules.Max(
                            ParameterRules.ExactOne(
                                ParameterRules.OfType(SymbolType.Constant)),
                                (1 << 24) - 1)
                    ),
                    SymbolType.Variable,
                    SymbolType.ConstantValue
                ),
                8
            ), _targetOpsHigh2Low).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            provider.GetService<IRegisterService>();

            // Address: always 12 ints.
            List<INyasmExpression> nyasmAddressPars = new List<INyasmExpression>();
            // LINQ's Reverse emits the address expressions low to high without changing the stored
            // order.
            foreach (Operand op in _addrOpsHigh2Low.Reverse<Operand>())
            {
                // No specific page.
                nyasmAddressPars.AddRange(OperandHelper.ToCodegenParameters(op, provider));
            }

            // Each pass adds a page placeholder and a RAM placeholder together. If the operands
            // yield 8 expressions, two passes bring the count to 12. If they yield 11, one pass
            // brings it to 13. A count already at 12 or more gets no padding and is never trimmed.
            while (nyasmAddressPars.Count < 12)
            {
                nyasmAddressPars.Add(FirmwareApi.RamPageNoUsed);
                nyasmAddressPars.Add(FirmwareApi.RamNoUsed);
            }

            // Data: always 4 ints.
            List<INyasmExpression> nyasmDataPars = new List<INyasmExpression>();
            foreach (Operand op in _targetOpsHigh2Low.Reverse<Operand>())
            {
                nyasmDataPars.AddRange(OperandHelper.ToCodegenParameters(op, provider));
            }

            // The same pairwise padding applies to data: 2 expressions get one placeholder pair to
            // reach 4, and an empty target group gets two pairs.
            while (nyasmDataPars.Count < 4)
            {
                nyasmDataPars.Add(FirmwareApi.RamPageNoUsed);
                nyasmDataPars.Add(FirmwareApi.RamNoUsed);
            }

            // Address expressions must come before data expressions in the final argument list.
            List<INyasmExpression> pars = new List<INyasmExpression>();
            pars.AddRange(nyasmAddressPars);
            pars.AddRange(nyasmDataPars);

            return new NyasmCommand("M_QCI_SpiRDD", pars.ToArray());
        }

        /// <summary>
        /// Address and target groups are kept separate because they are validated against different
        /// bit limits and padded to different counts.
        /// </summary>
        private List<Operand> _addrOpsHigh2Low = new List<Operand>();
        private List<Operand> _targetOpsHigh2Low = new List<Operand>();
    }
}
