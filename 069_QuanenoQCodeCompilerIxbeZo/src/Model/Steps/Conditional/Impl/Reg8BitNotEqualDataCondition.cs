/*
 * Matches an inequality test between one register bit and a one-bit number, written in either
 * order. Codegen emits M_QCI_JmpVarbNeqBit with FirmwareApi.Var8Bit, FBG, the register, the bit
 * index, the number, and the converted TruePath.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
	internal class Reg8BitNotEqualDataCondition : AbstractBinaryOperandCondition
	{
		public override bool SupportsNY4plus => true;
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			// The type and width rules match Reg8BitEqualDataCondition, and only
			// BinaryNotEqualExpression is accepted.
			return expr is BinaryNotEqualExpression comparison
				&& (comparison.Op1.Type == SymbolType.RegBit && comparison.Op2.Type == SymbolType.Num && comparison.Op2.BitWidth == 1
					|| comparison.Op1.Type == SymbolType.Num && comparison.Op1.BitWidth == 1 && comparison.Op2.Type == SymbolType.RegBit);
		}
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			var comparison = expr as BinaryNotEqualExpression;
			// Swaps the operands when the number is written first, so Op1 always holds the
			// register bit that Codegen reads.
			if (comparison.Op1.Type == SymbolType.RegBit)
				return new Reg8BitNotEqualDataCondition { Op1 = comparison.Op1, Op2 = comparison.Op2 };
			else
				return new Reg8BitNotEqualDataCondition { Op1 = comparison.Op2, Op2 = comparison.Op1 };
		}
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			// Same layout as the equality version: Var8Bit, FBG, register, bit index and number,
			// then the path parameter.
			return new NyasmCommand("M_QCI_JmpVarbNeqBit", new NyasmExpressionCollection()
				.Add(FirmwareApi.Var8Bit, FBG, CodegenHelper.AsExpression(Op1.RegisterValue), CodegenHelper.AsExpression(Op1.RegisterBitValue), CodegenHelper.AsExpression(Op2.NumberValue))
				.Add(PathUtils.ConvertToPathParameter(provider, TruePath)));
		}
	}
}
