/*
 * Matches an inequality test between a pin and a one-bit number, written in either order. Codegen
 * emits M_QCI_JmpPxbNeqBit with FBG, the pin's port and Feet, the number, and the converted
 * TruePath.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
	internal class PinNotEqualDataCondition : AbstractBinaryOperandCondition
	{
		public override bool SupportsNY4plus => true;
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			// Only BinaryNotEqualExpression passes here. Equality with the same operands is
			// matched by PinEqualDataCondition instead.
			return expr is BinaryNotEqualExpression comparison
				&& (comparison.Op1.Type == SymbolType.Pin && comparison.Op2.Type == SymbolType.Num && comparison.Op2.BitWidth == 1
					|| comparison.Op1.Type == SymbolType.Num && comparison.Op1.BitWidth == 1 && comparison.Op2.Type == SymbolType.Pin);
		}
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			var comparison = expr as BinaryNotEqualExpression;
			// Swaps operands when the number comes first, so Op1 is always the pin. For 0 != P,
			// Op1 becomes P and Op2 becomes 0.
			if (comparison.Op1.Type == SymbolType.Pin)
				return new PinNotEqualDataCondition { Op1 = comparison.Op1, Op2 = comparison.Op2 };
			else
				return new PinNotEqualDataCondition { Op1 = comparison.Op2, Op2 = comparison.Op1 };
		}
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			// Same argument layout as the equality version, so only the command name differs.
			return new NyasmCommand("M_QCI_JmpPxbNeqBit", new NyasmExpressionCollection()
				.Add(FBG, CodegenHelper.AsExpression(Op1.PinValue.Port), CodegenHelper.AsExpression(Op1.PinValue.Feet), CodegenHelper.AsExpression(Op2.NumberValue))
				.Add(PathUtils.ConvertToPathParameter(provider, TruePath)));
		}
	}
}
