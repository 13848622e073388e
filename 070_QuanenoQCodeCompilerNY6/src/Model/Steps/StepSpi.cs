/*
 * Compiles the SPI flash steps: chip erase, sector erase, block erase and an address lookup. Each
 * validate first checks that the target body supports SPI. Only when it does is the SPI_ENABLE
 * option checked, which must be set and equal to Enable. Erase steps record a matching ConfigId
 * with IProgramConfigService in collectInformation. Address operands are stored highest-order
 * first and reversed during codegen, so the firmware receives the lowest-order part first. Unused
 * slots are padded with RamPageNoUsed/RamNoUsed pairs to a fixed count per macro.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    /// <summary>
    /// Chip erase takes no operands. Its only side effect before codegen is setting SPI_CHIP_ERASE
    /// in the program configuration.
    /// </summary>
    class StepSpiCe : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IProgramConfigService>().Set(ConfigId.SPI_CHIP_ERASE);
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            // The two checks are exclusive. A body without SPI reports only SPI_NOT_SUPPORT, never
            // the option error as well.
            if (!options.Body.Supports(HardwareFunction.SPI))
                ec.Add(this.Location, QCodeErrorId.SPI_NOT_SUPPORT);
            else if (!options.IsOptionSet(OptionId.SPI_ENABLE)||!OptionSwitch.Enable.Equals(options.GetValue(OptionId.SPI_ENABLE)))
                ec.Add(this.Location, QCodeErrorId.STEP_OPTION_NOT_SET, OptionId.SPI_ENABLE.QcText());
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_SpiCE");
        }
    }

    /// <summary>
    /// Sector erase has an address made of operands added highest-order first, plus an optional
    /// literal count.
    /// </summary>
    class StepSpiSe : StepSystemFunction
    {
        private List<Operand> opsHighToLow = new List<Operand>();
        public Operand Count { get; set; }
        public void Add(params Operand[] ops)
        {
            opsHighToLow.AddRange(ops);
        }
        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IProgramConfigService>().Set(ConfigId.SPI_SECTOR_ERASE);

            var operands = provider.GetService<IOperandService>();
            foreach (var op in opsHighToLow)
            {
                operands.FindOperand(op);
            }
            if(Count!=null)
                operands.FindOperand(Count);
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            if (!options.Body.Supports(HardwareFunction.SPI))
                ec.Add(this.Location, QCodeErrorId.SPI_NOT_SUPPORT);
            else if (!options.IsOptionSet(OptionId.SPI_ENABLE) || !OptionSwitch.Enable.Equals(options.GetValue(OptionId.SPI_ENABLE)))
                ec.Add(this.Location, QCodeErrorId.STEP_OPTION_NOT_SET, OptionId.SPI_ENABLE.QcText());

            var operands = provider.GetService<IOperandService>();
            foreach (var op in opsHighToLow)
            {
                operands.ValidateOperand(op);
            }

            // The address is either exactly one literal, or a set of 8-bit or 16-bit registers
            // with the 12-bit limit applied to them.
            ParameterRules.Or(ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.Literal)))
                .OfType(SymbolType.Register, SymbolType.Register16)
                .BitsMax(12)
                .Apply(opsHighToLow)
                .PopulateTo(ec);

            if (Count != null)
            {
                operands.ValidateOperand(Count);
                // When present, the count must be a single literal from 1 to 16.
                ParameterRules.OfType(SymbolType.Literal)
                    .ExactOne()
                    .Range(1, 16)
                    .Apply(Count)
                    .PopulateTo(ec);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();

            List<INyasmExpression> parameters = new List<INyasmExpression>();
            // A lone literal address is converted with a width argument of 6, which matches the
            // six expressions the register branch pads to.
            if (opsHighToLow.Count() == 1 && opsHighToLow.First().Type == SymbolType.Literal)
            {
                Operand op = opsHighToLow.First();
                parameters.AddRange(OperandHelper.ToCodegenParameters(op, provider, 6));
            }
            else
            {
                // Reversing the list emits the lowest-order register first. For example, registers
                // added as (hi, lo) are emitted as lo's page and name, then hi's.
                foreach (var op in opsHighToLow.AsEnumerable().Reverse())
                {
                    parameters.AddRange(OperandHelper.ToCodegenParameters(op, provider));
                }
                // Appends unused pairs until exactly six expressions exist. For example, a single
                // 8-bit register gives 2, plus two pairs.
                while (parameters.Count != 6)
                {
                    parameters.Add(FirmwareApi.RamPageNoUsed);
                    parameters.Add(FirmwareApi.RamNoUsed);
                }
            }
            // The count is always the final parameter, and it defaults to 1 when no count was
            // given.
            parameters.Add(new NyasmNumberExpression(Count == null ? 1 : Count.NumberValue, 16, 4));

            return new NyasmCommand("M_QCI_SpiSE", parameters.ToArray());
        }
    }

    /// <summary>
    /// Block erase follows the same structure as sector erase, with an 8-bit address limit and four
    /// address expressions.
    /// </summary>
    class StepSpiBe : StepSystemFunction
    {
        private List<Operand> opsHighToLow = new List<Operand>();
        public Operand Count { get; set; }

        public void Add(params Operand[] operands)
        {
            opsHighToLow.AddRange(operands);
        }
        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IProgramConfigService>().Set(ConfigId.SPI_BLOCK_ERASE);

            var operands = provider.GetService<IOperandService>();
            foreach (var op in opsHighToLow)
            {
                operands.FindOperand(op);
            }
            if (Count != null)
                operands.FindOperand(Count);
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            //Validate option exists.
            var options = provider.GetService<IOptionService>();
            if (!options.Body.Supports(HardwareFunction.SPI))
                ec.Add(this.Location, QCodeErrorId.SPI_NOT_SUPPORT);
            else if (!options.IsOptionSet(OptionId.SPI_ENABLE) || !OptionSwitch.Enable.Equals(options.GetValue(OptionId.SPI_ENABLE)))
                ec.Add(this.Location, QCodeErrorId.STEP_OPTION_NOT_SET, OptionId.SPI_ENABLE.QcText());

            var operands = provider.GetService<IOperandService>();
            foreach (var op in opsHighToLow)
            {
                operands.ValidateOperand(op);
            }

            // The address is either one literal or registers with the 8-bit limit applied.
            ParameterRules.Or(ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.Literal)))
                .OfType(SymbolType.Register, SymbolType.Register16)
                .BitsMax(8)
                .Apply(opsHighToLow)
                .PopulateTo(ec);

            if (Count != null)
            {
                operands.ValidateOperand(Count);
                // Unlike sector erase, this count rule has no ExactOne step and only checks the
                // literal type and the 1 to 16 range.
                ParameterRules.OfType(SymbolType.Literal)
                    .Range(1, 16)
                    .Apply(Count)
                    .PopulateTo(ec);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();

            List<INyasmExpression> parameters = new List<INyasmExpression>();
            if (opsHighToLow.Count() == 1 && opsHighToLow.First().Type == SymbolType.Literal)
            {
                Operand op = opsHighToLow.First();
                // A single literal is converted with width 4, the address size used by the
                // register branch.
                parameters.AddRange(OperandHelper.ToCodegenParameters(op, provider, 4));
            }
            else
            {
                foreach (var op in opsHighToLow.AsEnumerable().Reverse())
                {
                    parameters.AddRange(OperandHelper.ToCodegenParameters(op, provider));
                }
                // Adds at most one unused pair. A single 8-bit register yields 2 expressions and
                // becomes 4, while a 16-bit register already yields 4 and gets nothing added.
                if (parameters.Count != 4)
                {
                    parameters.Add(FirmwareApi.RamPageNoUsed);
                    parameters.Add(FirmwareApi.RamNoUsed);
                }
            }
            parameters.Add(new NyasmNumberExpression(Count == null ? 1 : Count.NumberValue, 16, 4));

            return new NyasmCommand("M_QCI_SpiBE", parameters.ToArray());
        }
    }

    /// <summary>
    /// Address lookup has two operand lists, an index and a target, each stored highest-order
    /// first. It sets no program config value.
    /// </summary>
    class StepSpiGetAddr : StepSystemFunction
    {
        private List<Operand> indexOpsHigh2Low = new List<Operand>();
        private List<Operand> targetOpsHigh2Low = new List<Operand>();

        public void AddIndex(params Operand[] parameters)
        {
            this.indexOpsHigh2Low.AddRange(parameters);
        }
        public void AddTarget(params Operand[] parameters)
        {
            this.targetOpsHigh2Low.AddRange(parameters);
        }
        public override void collectInformation(IServiceProvider provider)
        {
            var operands = provider.GetService<IOperandService>();
            this.indexOpsHigh2Low.ForEach(o => operands.FindOperand(o));
            this.targetOpsHigh2Low.ForEach(o => operands.FindOperand(o));
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            if (!options.Body.Supports(HardwareFunction.SPI))
                ec.Add(this.Location, QCodeErrorId.SPI_NOT_SUPPORT);
            else if (!options.IsOptionSet(OptionId.SPI_ENABLE) || !OptionSwitch.Enable.Equals(options.GetValue(OptionId.SPI_ENABLE)))
                ec.Add(this.Location, QCodeErrorId.STEP_OPTION_NOT_SET, OptionId.SPI_ENABLE.QcText());

            var operands = provider.GetService<IOperandService>();
            this.indexOpsHigh2Low.ForEach(o => operands.ValidateOperand(o));
            this.targetOpsHigh2Low.ForEach(o => operands.ValidateOperand(o));

            // The index is either a single literal no greater than 65535, or registers with a
            // 16-bit limit.
            ParameterRules.Or(ParameterRules.Max(ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.Literal)), 65535))
                .OfType(SymbolType.Register, SymbolType.Register16)
                .BitsMax(16)
                .Apply(indexOpsHigh2Low)
                .PopulateTo(ec);

            // The target must be registers, with the 24-bit limit, and cannot be a literal.
            ParameterRules.OfType(SymbolType.Register, SymbolType.Register16)
                .BitsMax(24)
                .Apply(targetOpsHigh2Low)
                .PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            List<INyasmExpression> parameters = new List<INyasmExpression>();

            //Append index address.
            List<INyasmExpression> indexParameters = new List<INyasmExpression>();
            // The index operands are reversed to low-first order and flattened, then padded to at
            // least eight expressions. For example, one 16-bit register gives 4, plus two unused
            // pairs.
            indexParameters.AddRange(this.indexOpsHigh2Low.AsEnumerable().Reverse().SelectMany(o => OperandHelper.ToCodegenParameters(o, provider)));
            while (indexParameters.Count < 8)
            {
                indexParameters.Add(FirmwareApi.RamPageNoUsed);
                indexParameters.Add(FirmwareApi.RamNoUsed);
            }

            //Append target address
            List<INyasmExpression> targetParameters = new List<INyasmExpression>();
            targetParameters.AddRange(this.targetOpsHigh2Low.AsEnumerable().Reverse().SelectMany(o => OperandHelper.ToCodegenParameters(o, provider)));
            // The target is padded the same way, to at least twelve expressions. For example, a
            // 16-bit plus an 8-bit register give 6, plus three pairs.
            while (targetParameters.Count < 12)
            {
                targetParameters.Add(FirmwareApi.RamPageNoUsed);
                targetParameters.Add(FirmwareApi.RamNoUsed);
            }

            // The index block always comes before the target block in the macro's parameter list.
            parameters.AddRange(indexParameters);
            parameters.AddRange(targetParameters);

            return new NyasmCommand("M_QCI_SpiGetAddr", parameters);
        }
    }
}
