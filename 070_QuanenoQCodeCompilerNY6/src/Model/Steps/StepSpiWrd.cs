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
    /// Emits M_QCI_SpiWRD with a fixed 16-expression argument list: 12 for the address, then 4 for
    /// the data.
    /// </summary>
    internal class StepSpiWrd : StepSystemFunction
    {
        /// <summary>
        /// Add addresses in order from high to low.
        /// </summary>
        public void AddAddress(params Operand[] addresses)
        {
            // Callers must pass the high part first; codegen walks the list in reverse, so the
            // lowest part is emitted first.
            _addrOpsHigh2Low.AddRange(addresses);
        }

        /// <summary>
        /// Add targets in order from high to low.
        /// </summary>
        public void AddTarget(params Operand[] targets)
        {
            _targetOpsHigh2Low.AddRange(targets);
        }

        /// <summary>
        /// Operands are resolved against the symbol table here so that validate and codegen can see
        /// their types and sizes.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService operands = provider.GetService<IOperandService>();

            _addrOpsHigh2Low.ForEach(o => operands.FindOperand(o));
            _targetOpsHigh2Low.ForEach(o => operands.FindOperand(o));
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();
            // The SPI_EN check runs only when the body supports SPI, so at most one of these two
            // errors is reported.
            if (!option.Body.Supports(HardwareFunction.Spi))
            {
                ec.Add(Location, QCodeErrorId.FunctionCallUnsupported);
            }
            else if (!option.IsOptionSet(OptionId.SPI_EN) || !OptionSwitch.On.Equals(option.GetValue(OptionId.SPI_EN)))
            {
                ec.Add(Location, QCodeErrorId.FunctionNeeds, OptionId.SPI_EN.QcText());
            }

            // Validate that an address operand:
            //  1) does not have a page/axis
            //  2) is a constant or variable.
            //  3) has a valid size.  While a pseudo function validate checks if bits required is <= 24,
            //     the physical space here is only 16 x and 8 y.
            ParameterRules.Apply(ParameterRules.BitsMax(
                ParameterRules.OfType(
                    ParameterRules.Or(
                        ParameterRules.Max(ParameterRules.OfType(SymbolType.Constant), (1 << 24) - 1)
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
                        ParameterRules.Max(ParameterRules.OfType(SymbolType.Constant), (1 << 8) - 1)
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
            // Reversing the list puts the low part first. Each operand adds as many page/RAM pairs
            // as ToCodegenParameters returns for it.
            foreach (Operand op in _addrOpsHigh2Low.Reverse<Operand>())
            {
                // No specific page.
                nyasmAddressPars.AddRange(OperandHelper.ToCodegenParameters(op, provider));
            }

            // Padding goes in page/RAM pairs. The count only stays even if every operand also
            // added pairs; an odd count reaches 13 before the loop stops.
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

            // The data section is padded to 4 in pairs in the same way. One 1-pair target becomes
            // 2 real plus 2 filler expressions.
            while (nyasmDataPars.Count < 4)
            {
                nyasmDataPars.Add(FirmwareApi.RamPageNoUsed);
                nyasmDataPars.Add(FirmwareApi.RamNoUsed);
            }

            // The address section must come first, because the macro reads its arguments by fixed
            // position.
            return new NyasmCommand("M_QCI_SpiWRD", nyasmAddressPars.Concat(nyasmDataPars));
        }

        private List<Operand> _addrOpsHigh2Low = new List<Operand>();
        private List<Operand> _targetOpsHigh2Low = new List<Operand>();
    }
}
