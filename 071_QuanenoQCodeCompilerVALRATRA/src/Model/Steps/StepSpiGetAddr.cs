/*
 * Builds the M_QCI_SPIGetAddr command from two operand lists, an index and a target, each added
 * high to low. After the base channel work, both lists are resolved and validated, then emitted
 * low to high. The index part is padded to at least eight expressions and the target part to at
 * least twelve, and the channel index closes the operand list.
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
	class StepSpiGetAddr : AbstractStepSpiCommandWithChannel
	{
		/// <summary>
		/// Index and target operands, most significant first, as AddIndex and AddTarget receive
		/// them.
		/// </summary>
		List<Operand> indexOpsHigh2Low = new List<Operand>();
        List<Operand> targetOpsHigh2Low = new List<Operand>();

		public void AddIndex(params Operand[] parameters)
		{
			indexOpsHigh2Low.AddRange(parameters);
		}

        public void AddTarget(params Operand[] parameters)
        {
            targetOpsHigh2Low.AddRange(parameters);
        }

		public override void collectInformation(IServiceProvider provider)
		{
            // The base call sets ChannelIndex before the operands are resolved.
            base.collectInformation(provider);
			var operands = provider.GetService<IOperandService>();
			indexOpsHigh2Low.ForEach(o => { operands.findOperand(o); });
            targetOpsHigh2Low.ForEach(o => { operands.findOperand(o); });
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
            base.validate(ec, provider);
			var operands = provider.GetService<IOperandService>();
			indexOpsHigh2Low.ForEach(o => { operands.validateOperand(ec, o); });

            targetOpsHigh2Low.ForEach(o => { operands.validateOperand(ec, o); });

			// Index operands must be exactly one number in 0..0xFFFF, or RAM and string operands,
			// with BitsMax 16 over the list.
			ParameterRules.Apply(
					   ParameterRules.BitsMax(ParameterRules.OfType(
						ParameterRules.Or(
							 ParameterRules.Range(
								 ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.Number)),
								 0, 0xFFFF, "")),
							 SymbolType.Ram, SymbolType.String), 16), indexOpsHigh2Low).PopulateTo(ec);

            // Target operands must be RAM or string, with BitsMax 24, so a number is rejected.
            ParameterRules.Apply(ParameterRules.BitsMax(
                ParameterRules.OfType(
                SymbolType.Ram, SymbolType.String), 24), targetOpsHigh2Low).PopulateTo(ec);
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
            var np = provider.GetService<IRegisterService>();
            List<INyasmExpression> indexOps = new List<INyasmExpression>();
            List<INyasmExpression> targetOps = new List<INyasmExpression>();

            indexOps.AddRange(indexOpsHigh2Low.Reverse<Operand>().SelectMany(o => OperandHelper.ToCodegenParameters(o, provider, -1)));
            // Padding is added in RamPageNoUsed/RamNoUsed pairs: four index expressions gain two
            // pairs and reach eight.
            while (indexOps.Count < 8)
            {
                indexOps.Add(FirmwareApi.RamPageNoUsed);
                indexOps.Add(FirmwareApi.RamNoUsed);
            }
            targetOps.AddRange(targetOpsHigh2Low.Reverse<Operand>().SelectMany(o => OperandHelper.ToCodegenParameters(o, provider, -1)));
            // Six target expressions gain three pairs and reach twelve.
            while (targetOps.Count < 12)
            {
                targetOps.Add(FirmwareApi.RamPageNoUsed);
                targetOps.Add(FirmwareApi.RamNoUsed);
            }

			List<INyasmExpression> ops = new List<INyasmExpression>();
            ops.AddRange(indexOps);
            ops.AddRange(targetOps);

			// The channel index follows both padded blocks as the final operand.
			ops.Add(new NyasmNumberExpression(ChannelIndex, 16, 4));
			return new NyasmCommand("M_QCI_SPIGetAddr", ops.ToArray());
		}
	}
}
