/*
 * Builds the M_QCI_SpiBE command for the SPI channel chosen in the base class. Address operands
 * arrive high to low through Add, are resolved and checked, then emitted low to high and padded to
 * four expressions. The count, 1 when not given, follows, and the channel index comes last.
 * Collection also sets SPI_FLASH_ERASE.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
	class StepSpiBe : AbstractStepSpiCommandWithChannel
	{
        public Operand Count { get; set; }

        /// <summary>
        /// Operands in the order Add receives them, most significant first; codegen walks them in
        /// reverse.
        /// </summary>
        List<Operand> opsHighToLow = new List<Operand>();
		public void Add(params Operand[] operands)
		{
			opsHighToLow.AddRange(operands);
		}

		public override void collectInformation(IServiceProvider provider)
		{
            // The base call sets ChannelIndex, which validate and codegen both read.
            base.collectInformation(provider);
			var cfg = provider.GetService<IProgramConfig>();
			cfg.Set(ConfigId.SPI_FLASH_ERASE);
			var ops = provider.GetService<IOperandService>();

			foreach (var op in opsHighToLow)
			{
				ops.findOperand(op);
			}
            if (Count != null)
                ops.findOperand(Count);
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
            base.validate(ec, provider);
			var ops = provider.GetService<IOperandService>();
			foreach (var op in opsHighToLow)
			{
				ops.validateOperand(ec, op);
			}

			// Numbers must lie in 0..0xFFFFFF. RAM and string operands are also accepted, and
			// BitsMax caps the whole list at 8.
			ParameterRules.Apply(
				ParameterRules.BitsMax(
						ParameterRules.OfType(
							  ParameterRules.Or(
								 ParameterRules.Range(
									 ParameterRules.OfType(SymbolType.Number), 0, 0xFFFFFF, "")),
								SymbolType.Ram,
								SymbolType.String), 8), opsHighToLow).PopulateTo(ec);

            if (Count != null)
            {
                ops.validateOperand(ec, Count);
                // Count, when present, must be a number from 1 to 16.
                ParameterRules.Apply(ParameterRules.Range(
                    ParameterRules.OfType(SymbolType.Number), 1, 16,
                    ""), Count).PopulateTo(ec);
            }
        }

		public override INyasmCode codegen(IServiceProvider provider)
		{
			var np = provider.GetService<IRegisterService>();
			var ops = new List<INyasmExpression>();
            // A lone number is expanded with 4 as the last ToCodegenParameters argument. Any other
            // list is emitted in reverse; if that yields anything but four expressions, one
            // RamPageNoUsed/RamNoUsed pair is appended, so two expressions become four.
            if (opsHighToLow.Count == 1 && opsHighToLow.First().Type == SymbolType.Number)
            {
                ops.AddRange(OperandHelper.ToCodegenParameters(opsHighToLow.First(), provider, 4));
            }
            else
            {
                foreach (var op in opsHighToLow.Reverse<Operand>())
                {
                    ops.AddRange(OperandHelper.ToCodegenParameters(op, provider, -1));
                }
                if (ops.Count != 4)
                {
                    ops.Add(FirmwareApi.RamPageNoUsed);
                    ops.Add(FirmwareApi.RamNoUsed);
                }
            }
			// Without Count the emitted count is 1.
			ops.Add(new NyasmNumberExpression(Count == null ? 1 : Count.NumberValue, 16, 4));
			ops.Add(new NyasmNumberExpression(ChannelIndex, 16, 4));
			return new NyasmCommand("M_QCI_SpiBE", ops.ToArray());
		}


	}
}
