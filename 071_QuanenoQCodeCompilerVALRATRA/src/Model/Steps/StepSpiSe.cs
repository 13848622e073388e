/*
 * Builds the M_QCI_SpiSE command for the SPI channel chosen in the base class. Operands added high
 * to low through Add are resolved, checked as numbers in 0..0xFFFFFF or as RAM and string
 * operands, then emitted low to high. They are padded to at least six expressions and followed by
 * the count (1 to 16, default 1) and the channel index. Collection also sets SPI_FLASH_ERASE.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
	class StepSpiSe : AbstractStepSpiCommandWithChannel
	{
		/// <summary>
		/// Most significant operand first; codegen walks the list in reverse.
		/// </summary>
		List<Operand> opsHighToLow = new List<Operand>();
        public Operand Count {get;set;}
        
		public void Add(params Operand[] ops)
		{
			opsHighToLow.AddRange(ops);
		}

		public override void collectInformation(IServiceProvider provider)
		{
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

			// The rules nest differently from StepSpiBe: here BitsMax 12 applies only to the RAM
			// and string branch, and the 0..0xFFFFFF range wraps the whole rule.
			ParameterRules.Apply(
				ParameterRules.Range(
					 ParameterRules.OfType(
					 ParameterRules.Or(
					 ParameterRules.BitsMax(
						  ParameterRules.OfType(
							  SymbolType.Ram,
							  SymbolType.String), 12)),
								  SymbolType.Number),
							   0, 0xFFFFFF, ""), opsHighToLow).PopulateTo(ec);

            if (Count != null)
            {
                ops.validateOperand(ec, Count);
                ParameterRules.Apply(ParameterRules.Range(
                    ParameterRules.OfType(SymbolType.Number), 1, 16, 
                    ""), Count).PopulateTo(ec);
            }
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			var np = provider.GetService<IRegisterService>();
			var ops = new List<INyasmExpression>();

            // A lone number is expanded with 6 as the last ToCodegenParameters argument. Otherwise
            // the reversed operands are padded pair by pair while fewer than six, so two
            // expressions become six.
            if (opsHighToLow.Count == 1 && opsHighToLow.First().Type == SymbolType.Number)
            {
                Operand op = opsHighToLow.First();
                ops.AddRange(OperandHelper.ToCodegenParameters(op, provider, 6));
            }
            else
            {
                foreach (var op in opsHighToLow.Reverse<Operand>())
                {
                    ops.AddRange(OperandHelper.ToCodegenParameters(op, provider, -1));
                }
                while (ops.Count < 6)
                {
                    ops.Add(FirmwareApi.RamPageNoUsed);
                    ops.Add(FirmwareApi.RamNoUsed);
                }
            }
            
            // Without Count the emitted count is 1.
            ops.Add(new NyasmNumberExpression(Count == null ? 1 : Count.NumberValue, 16, 4));
			ops.Add(new NyasmNumberExpression(ChannelIndex, 16, 4));
			return new NyasmCommand("M_QCI_SpiSE", ops.ToArray());
		}
	}
}
