/*
 * Matches an equality test between one register bit and a one-bit number, written in either order.
 * Codegen emits M_QCI_JmpVarbEquBit with FirmwareApi.Var8Bit, FBG, the register, the bit index,
 * the number, and the converted TruePath.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
	internal class Reg8BitEqualDataCondition : AbstractBinaryOperandCondition
	{
		public override bool SupportsNY4plus => true;
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			// RegBit operands match only when the number side has BitWidth 1. A constant of width
			// 8 is rejected here.
			return expr is BinaryEqualExpression comparison
				&& (comparison.Op1.Type == SymbolType.RegBit && comparison.Op2.Type == SymbolType.Num && comparison.Op2.BitWidth == 1
					|| comparison.Op1.Type == SymbolType.Num && comparison.Op1.BitWidth == 1 && comparison.Op2.Type == SymbolType.RegBit);
		}
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			var comparison = expr as BinaryEqualExpression;
			// Puts the register bit in Op1. For 1 == R.3, Op1 becomes R.3 and Op2 becomes 1, so
			// Codegen takes both the register and the bit index from Op1.
			if (comparison.Op1.Type == SymbolType.RegBit)
				return new Reg8BitEqualDataCondition { Op1 = comparison.Op1, Op2 = comparison.Op2 };
			else
				return new Reg8BitEqualDataCondition { Op1 = comparison.Op2, Op2 = comparison.Op1 };
		}
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			// FirmwareApi.Var8Bit comes before FBG in the first group, which differs from the pin
			// and port conditions.
			return new NyasmCommand("M_QCI_JmpVarbEquBit", new NyasmExpressionCollection()
				.Add(FirmwareApi.Var8Bit, FBG, CodegenHelper.AsExpression(Op1.RegisterValue), CodegenHelper.AsExpression(Op1.RegisterBitValue), CodegenHelper.AsExpression(Op2.NumberValue))
				.Add(PathUtils.ConvertToPathParameter(provider, TruePath)));
		}
	}
}
