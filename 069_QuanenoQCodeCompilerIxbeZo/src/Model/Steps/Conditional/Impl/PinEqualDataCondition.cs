/*
 * Matches an equality test between a pin and a one-bit number, written in either order. Codegen
 * emits M_QCI_JmpPxbEquBit with FBG, the pin's port and Feet, the number, and TruePath converted
 * to a path parameter.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
	internal class PinEqualDataCondition : AbstractBinaryOperandCondition
	{
		public override bool SupportsNY4plus => true;
		protected override bool Supports(IBinaryCompareExpression expr)
		{
			// The BitWidth check applies only to the number operand, so a wider constant such as 2
			// is rejected by this class.
			return expr is BinaryEqualExpression comparison
				&& (comparison.Op1.Type == SymbolType.Pin && comparison.Op2.Type == SymbolType.Num && comparison.Op2.BitWidth == 1
					|| comparison.Op1.Type == SymbolType.Num && comparison.Op1.BitWidth == 1 && comparison.Op2.Type == SymbolType.Pin);
		}
		protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
		{
			var comparison = expr as BinaryEqualExpression;
			// Puts the pin in Op1 whatever the written order. For 1 == P, Op1 becomes P and Op2
			// becomes 1, which Codegen needs because it reads Op1.PinValue.
			if (comparison.Op1.Type == SymbolType.Pin)
				return new PinEqualDataCondition { Op1 = comparison.Op1, Op2 = comparison.Op2 };
			else
				return new PinEqualDataCondition { Op1 = comparison.Op2, Op2 = comparison.Op1 };
		}
		public override INyasmCode Codegen(IServiceProvider provider)
		{
			// The first group holds FBG, port, Feet and number, and the path parameter forms a
			// second group.
			return new NyasmCommand("M_QCI_JmpPxbEquBit", new NyasmExpressionCollection()
				.Add(FBG, CodegenHelper.AsExpression(Op1.PinValue.Port), CodegenHelper.AsExpression(Op1.PinValue.Feet), CodegenHelper.AsExpression(Op2.NumberValue))
				.Add(PathUtils.ConvertToPathParameter(provider, TruePath)));
		}
	}
}
